using System.Numerics;

namespace draralor
{
    internal static class yimxr
    {
        /// <summary>
        /// The index of the highest set bit (31 for 0x80000000, 0 for 1).
        /// </summary>
        public static int zajxh(uint value)
        {
            return BitOperations.Log2(value);
        }
    }
}
