/*
 * Bit flags choosing cipher and HMAC-SHA1 suite combinations.
 */
using System;

namespace draralor
{
    [Flags]
    enum CipherSuiteFlags : long
    {
        None = 0L,

        Aes128CbcHmacSha1 = 1L,

        Aes256CbcHmacSha1 = 2L,

        TripleDesCbcHmacSha1 = 4L,

        CastCbcHmacSha1 = 8L,

        NullHmacSha1 = 16L,

        Aes128CtrHmacSha1 = 32L,

        Aes256CtrHmacSha1 = 64L,

        TripleDesCtrHmacSha1 = 128L,

        CastCtrHmacSha1 = 256L,

        /// <summary>
        /// All sets the low 52 bits, so it includes every named flag.
        /// </summary>
        All = 0xFFFFFFFFFFFFFL
    }
}
