/*
 * Writes a cjvmb body in the order bafdw reads it: xqhbk and srocf through qjjgl, siuje after a
 * one-byte length, vfwfe after a two-byte length, and then the extensions through foebq.
 */
namespace draralor
{
    using Rebex.Net;

    internal class vmzqw : scrir<cjvmb>
    {
        protected override void rfcqh(estfw writer, cjvmb packet)
        {
            writer.qjjgl(packet.xqhbk);
            writer.qjjgl(packet.srocf);
            writer.inwhm((byte)packet.siuje.pgxxk);
            fmuzo.nuitk(writer, packet.siuje);
            writer.wmfah((ushort)packet.vfwfe.pgxxk);
            fmuzo.nuitk(writer, packet.vfwfe);
            foebq(writer, packet);
        }
    }
}
