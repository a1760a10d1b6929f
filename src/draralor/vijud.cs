/*
 * Writes a laqfu body in the order tsicc reads it: the mode as a ushort, the public key, the
 * identifier with a one-byte length, hstqo as a ushort, dbggc as a byte, and then the extensions.
 */
namespace draralor
{
    using Rebex.Net;

    internal class vijud : scrir<laqfu>
    {
        protected override void rfcqh(estfw writer, laqfu packet)
        {
            fwocq mode;
            mode = packet.tgner;
            writer.wmfah((ushort)mode);
            // efrsv is written with no length prefix, because tsicc reads it back as exactly 32
            // bytes.
            fmuzo.nuitk(writer, packet.efrsv);
            writer.inwhm((byte)packet.utoom.pgxxk);
            fmuzo.nuitk(writer, packet.utoom);
            writer.wmfah(packet.hstqo);
            writer.inwhm(packet.dbggc);
            foebq(writer, packet);
        }
    }
}
