/*
 * Implements the MD5 compression step on top of HashAlgorithmBase, using its chaining words, word
 * buffer and helpers. ProcessBlock loads sixteen 32-bit words from the block and runs four rounds
 * of sixteen steps on copies of the chaining words. It then adds the results back into those
 * words. The four Step methods differ only in their mixing function.
 */
#pragma warning disable 1591
using Rebex.Security.Cryptography;
namespace draralor
{
    /// <summary>
    /// Block step of MD5: ProcessBlock folds one 64-byte block into the four chaining words stateA, stateB,
    /// stateC and stateD.
    /// </summary>
    class sqqmb : HashAlgorithmBase
    {
        protected override void ProcessBlock(byte[] buf, int ofs)
        {
            uint a, b, c, d;
            // x is the shared field blockWords, not a local copy, so one instance must not process two
            // blocks at once. The loop reads 4 bytes per word, and the rounds use x[0] to x[15],
            // so buf needs 64 bytes from ofs.
            uint[] x = blockWords;
            for (int i = 0; i < x.Length; i++, ofs += 4)
                x[i] = GetUInt32(buf, ofs);
            // Working on copies keeps each chaining word's starting value, which the final
            // additions need.
            a = stateA;
            b = stateB;
            c = stateC;
            d = stateD;
            // round 1
            a = StepF(a, b, c, d, x[0], 7, 0xd76aa478);
            d = StepF(d, a, b, c, x[1], 12, 0xe8c7b756);
            c = StepF(c, d, a, b, x[2], 17, 0x242070db);
            b = StepF(b, c, d, a, x[3], 22, 0xc1bdceee);
            a = StepF(a, b, c, d, x[4], 7, 0xf57c0faf);
            d = StepF(d, a, b, c, x[5], 12, 0x4787c62a);
            c = StepF(c, d, a, b, x[6], 17, 0xa8304613);
            b = StepF(b, c, d, a, x[7], 22, 0xfd469501);
            a = StepF(a, b, c, d, x[8], 7, 0x698098d8);
            d = StepF(d, a, b, c, x[9], 12, 0x8b44f7af);
            c = StepF(c, d, a, b, x[10], 17, 0xffff5bb1);
            b = StepF(b, c, d, a, x[11], 22, 0x895cd7be);
            a = StepF(a, b, c, d, x[12], 7, 0x6b901122);
            d = StepF(d, a, b, c, x[13], 12, 0xfd987193);
            c = StepF(c, d, a, b, x[14], 17, 0xa679438e);
            b = StepF(b, c, d, a, x[15], 22, 0x49b40821);
            // round 2
            a = StepG(a, b, c, d, x[1], 5, 0xf61e2562);
            d = StepG(d, a, b, c, x[6], 9, 0xc040b340);
            c = StepG(c, d, a, b, x[11], 14, 0x265e5a51);
            b = StepG(b, c, d, a, x[0], 20, 0xe9b6c7aa);
            a = StepG(a, b, c, d, x[5], 5, 0xd62f105d);
            d = StepG(d, a, b, c, x[10], 9, 0x2441453);
            c = StepG(c, d, a, b, x[15], 14, 0xd8a1e681);
            b = StepG(b, c, d, a, x[4], 20, 0xe7d3fbc8);
            a = StepG(a, b, c, d, x[9], 5, 0x21e1cde6);
            d = StepG(d, a, b, c, x[14], 9, 0xc33707d6);
            c = StepG(c, d, a, b, x[3], 14, 0xf4d50d87);
            b = StepG(b, c, d, a, x[8], 20, 0x455a14ed);
            a = StepG(a, b, c, d, x[13], 5, 0xa9e3e905);
            d = StepG(d, a, b, c, x[2], 9, 0xfcefa3f8);
            c = StepG(c, d, a, b, x[7], 14, 0x676f02d9);
            b = StepG(b, c, d, a, x[12], 20, 0x8d2a4c8a);
            // round 3
            a = StepH(a, b, c, d, x[5], 4, 0xfffa3942);
            d = StepH(d, a, b, c, x[8], 11, 0x8771f681);
            c = StepH(c, d, a, b, x[11], 16, 0x6d9d6122);
            b = StepH(b, c, d, a, x[14], 23, 0xfde5380c);
            a = StepH(a, b, c, d, x[1], 4, 0xa4beea44);
            d = StepH(d, a, b, c, x[4], 11, 0x4bdecfa9);
            c = StepH(c, d, a, b, x[7], 16, 0xf6bb4b60);
            b = StepH(b, c, d, a, x[10], 23, 0xbebfbc70);
            a = StepH(a, b, c, d, x[13], 4, 0x289b7ec6);
            d = StepH(d, a, b, c, x[0], 11, 0xeaa127fa);
            c = StepH(c, d, a, b, x[3], 16, 0xd4ef3085);
            b = StepH(b, c, d, a, x[6], 23, 0x4881d05);
            a = StepH(a, b, c, d, x[9], 4, 0xd9d4d039);
            d = StepH(d, a, b, c, x[12], 11, 0xe6db99e5);
            c = StepH(c, d, a, b, x[15], 16, 0x1fa27cf8);
            b = StepH(b, c, d, a, x[2], 23, 0xc4ac5665);
            // round 4
            a = StepI(a, b, c, d, x[0], 6, 0xf4292244);
            d = StepI(d, a, b, c, x[7], 10, 0x432aff97);
            c = StepI(c, d, a, b, x[14], 15, 0xab9423a7);
            b = StepI(b, c, d, a, x[5], 21, 0xfc93a039);
            a = StepI(a, b, c, d, x[12], 6, 0x655b59c3);
            d = StepI(d, a, b, c, x[3], 10, 0x8f0ccc92);
            c = StepI(c, d, a, b, x[10], 15, 0xffeff47d);
            b = StepI(b, c, d, a, x[1], 21, 0x85845dd1);
            a = StepI(a, b, c, d, x[8], 6, 0x6fa87e4f);
            d = StepI(d, a, b, c, x[15], 10, 0xfe2ce6e0);
            c = StepI(c, d, a, b, x[6], 15, 0xa3014314);
            b = StepI(b, c, d, a, x[13], 21, 0x4e0811a1);
            a = StepI(a, b, c, d, x[4], 6, 0xf7537e82);
            d = StepI(d, a, b, c, x[11], 10, 0xbd3af235);
            c = StepI(c, d, a, b, x[2], 15, 0x2ad7d2bb);
            b = StepI(b, c, d, a, x[9], 21, 0xeb86d391);
            // These sums wrap modulo 2^32 under C#'s default unchecked arithmetic, and the next
            // block starts from the updated words.
            stateA += a;
            stateB += b;
            stateC += c;
            stateD += d;
        }
        /// <summary>
        /// All four steps share one shape: a, the mixed value, m and t are summed with wraparound
        /// and rotated left by s, then b is added. The caller stores the result in the variable
        /// passed as a.
        /// </summary>
        private static uint StepF(uint a, uint b, uint c, uint d, uint m, int s, uint t)
        {
            // F takes each bit from c where b has a 1 and from d where b has a 0.
            return b + RotateLeft(a + ((b & c) | (~b & d)) + m + t, s);
        }
        private static uint StepG(uint a, uint b, uint c, uint d, uint m, int s, uint t)
        {
            // G takes each bit from b where d has a 1 and from c where d has a 0.
            return b + RotateLeft((a + ((b & d) | (c & ~d)) + m + t), s);
        }
        private static uint StepH(uint a, uint b, uint c, uint d, uint m, int s, uint t)
        {
            // H is the bitwise parity of b, c and d.
            return b + RotateLeft((a + (b ^ c ^ d) + m + t), s);
        }
        private static uint StepI(uint a, uint b, uint c, uint d, uint m, int s, uint t)
        {
            return b + RotateLeft((a + (c ^ (b | ~d)) + m + t), s);
        }
    }
}
