/*
 * Writes a pkkpy body as its extensions alone through foebq, which is the form dzlrl reads.
 */
namespace draralor
{
    using Rebex.Net;

    internal class glrzu : scrir<pkkpy>
    {
        protected override void rfcqh(estfw writer, pkkpy packet)
        {
            foebq(writer, packet);
        }
    }
}
