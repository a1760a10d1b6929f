/*
 * Writes a webej body as one byte holding rrvqp, which is what orrdh reads back.
 */
namespace draralor
{
    using Rebex.Net;

    internal class byfny : scrir<webej>
    {
        protected override void rfcqh(estfw writer, webej packet)
        {
            writer.inwhm((byte)packet.rrvqp);
        }
    }
}
