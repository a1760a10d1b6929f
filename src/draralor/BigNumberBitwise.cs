using System;

namespace draralor
{
    /// <summary>
    /// Represents an unsigned arbitrary precision number
    /// </summary>
    internal static class BigNumberBitwise
    {
        /// <summary>
        /// Assign bitwise NOT operator
        /// </summary>
        /// <param name="value">Operand right value</param>
        public static void NotAssign(UInt32[] value)
        {
            // Every word is inverted, including leading zero words, so the result depends on the
            // array length.
            for (int i = 0; i < value.Length; i++)
            {
                value[i] = ~value[i];
            }
        }


        /// <summary>
        /// Assign bitwise AND operator
        /// </summary>
        /// <param name="left">Operand left value</param>
        /// <param name="right">Operand right value</param>
        public static void AndAssign(UInt32[] left, UInt32[] right)
        {
            if (left.Length > right.Length)
            {
                // Words of left beyond right's length are cleared, as if ANDed with zero words.
                Array.Clear(left, right.Length, left.Length - right.Length);
            }

            for (int i = 0; i < right.Length; i++)
            {
                left[i] &= right[i];
            }
        }
    }

}
