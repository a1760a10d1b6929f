/*
 * Maps the library's TlsConnectionEnd onto the internal exokn enum as an extension method, with
 * one case for each of the three named members.
 */
using System;

namespace draralor
{
    internal static class gqspn
    {
        public static exokn frqst(
            this Rebex.Net.TlsConnectionEnd tlsConnectionEnd)
        {
            switch (tlsConnectionEnd)
            {
                case Rebex.Net.TlsConnectionEnd.None:
                    return exokn.ozmcu;
                case Rebex.Net.TlsConnectionEnd.Server:
                    return exokn.rtjkj;
                case Rebex.Net.TlsConnectionEnd.Client:
                    return exokn.aixxt;
                // Any other value, such as a cast integer, is rejected, and the value's text goes
                // into the exception.
                default: throw new ArgumentOutOfRangeException(nameof(tlsConnectionEnd), tlsConnectionEnd.ToString());
            }
        }
    }
}
