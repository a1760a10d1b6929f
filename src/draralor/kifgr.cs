using System;
using System.Security.Cryptography;

namespace draralor
{
    /// <summary>
    /// Byte-array utilities: copies, comparison, XOR and big-endian integers.
    /// </summary>
    internal static class kifgr
    {
        /// <summary>A copy of the array.</summary>
        public static byte[] zpzfg(byte[] data)
        {
            return (byte[])data.Clone();
        }

        /// <summary>A copy of count bytes from offset.</summary>
        public static byte[] hfywh(byte[] data, int offset, int count)
        {
            byte[] result = new byte[count];
            Buffer.BlockCopy(data, offset, result, 0, count);
            return result;
        }

        /// <summary>A copy of the array in reverse byte order (little-endian to big-endian).</summary>
        public static byte[] gvxvn(byte[] data)
        {
            byte[] result = zpzfg(data);
            Array.Reverse(result);
            return result;
        }

        /// <summary>The big-endian number without its leading zero bytes.</summary>
        public static byte[] yzzmm(byte[] data)
        {
            int start = 0;
            while (start < data.Length - 1 && data[start] == 0)
                start++;
            return hfywh(data, start, data.Length - start);
        }

        /// <summary>Whether both arrays hold the same bytes.</summary>
        public static bool aucbp(byte[] a, byte[] b)
        {
            if (a == null || b == null)
                return a == b;
            return a.Length == b.Length && uumwp(a, 0, b, 0, a.Length);
        }

        /// <summary>Whether count bytes of a and b are equal; the time taken does not depend on the data.</summary>
        public static bool uumwp(byte[] a, int aOffset, byte[] b, int bOffset, int count)
        {
            return CryptographicOperations.FixedTimeEquals(new ReadOnlySpan<byte>(a, aOffset, count), new ReadOnlySpan<byte>(b, bOffset, count));
        }

        /// <summary>output[outputOffset..] = a[aOffset..] XOR b[bOffset..], count bytes.</summary>
        public static void mtlzh(byte[] a, int aOffset, byte[] b, int bOffset, byte[] output, int outputOffset, int count)
        {
            for (int i = 0; i < count; i++)
                output[outputOffset + i] = (byte)(a[aOffset + i] ^ b[bOffset + i]);
        }

        /// <summary>Writes a 32-bit big-endian integer.</summary>
        public static void yqbiq(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        /// <summary>Writes a 64-bit big-endian integer.</summary>
        public static void mxdwn(byte[] buffer, int offset, long value)
        {
            yqbiq(buffer, offset, (int)(value >> 32));
            yqbiq(buffer, offset + 4, (int)value);
        }

        /// <summary>Reads a 64-bit big-endian integer.</summary>
        public static long cdsvj(byte[] buffer, int offset)
        {
            long value = 0;
            for (int i = 0; i < 8; i++)
                value = (value << 8) | buffer[offset + i];
            return value;
        }
    }
}
