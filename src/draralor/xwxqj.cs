/*
 * Writes a dlknq body as its aujrq payload through nuitk with no length prefix. plzri reads it
 * back using the header's lvspg as the length.
 */
namespace draralor
{
    using Rebex.Net;

    internal class xwxqj : scrir<dlknq>
    {
        protected override void rfcqh(estfw writer, dlknq packet)
        {
            fmuzo.nuitk(writer, packet.aujrq);
        }
    }
}
