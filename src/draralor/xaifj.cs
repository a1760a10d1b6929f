/*
 * Writes nothing for a ufjml body, which matches qpzmi reading only the header.
 */
namespace draralor
{
    using Rebex.Net;

    internal class xaifj : scrir<ufjml>
    {
        protected override void rfcqh(estfw writer, ufjml packet)
        {
        }
    }
}
