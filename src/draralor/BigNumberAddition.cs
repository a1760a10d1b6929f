using System;

namespace draralor
{
    /// <summary>
    /// Represents an unsigned arbitrary precision number
    /// </summary>
    internal static class BigNumberAddition
    {
        /// <summary>
        /// Increase the calculation buffer numbers by the given value
        /// </summary>
        public static void Increment(UInt32[] shifted, UInt32 one, out UInt32 carry)
        {
            // Loop stops as soon as no carry remains, so higher words are left untouched. Carry
            // out is 0 or 1 for a non-empty array; an empty array returns the whole increment as
            // carry.
            UInt64 sum = one;
            for (int i = 0; i < shifted.Length && sum > 0; i++)
            {
                sum += shifted[i];
                shifted[i] = (UInt32)sum;
                sum >>= 32;
            }

            carry = (UInt32)sum;
        }

        /// <summary>
        /// Addition assignment operator
        /// </summary>
        /// <param name="left">Augend</param>
        /// <param name="right">Addend</param>
        public static void AddAssign(UInt32[] left, UInt32[] right)
        {
            UInt64 carry = 0;
            int i = 0;
            while (i < right.Length)
            {
                // Left must be at least as long as right. The sum is below 2^33, so it fits in the
                // 64-bit accumulator.
                carry += (UInt64)left[i] + right[i];
                left[i] = (UInt32)(0xFFFFFFFF & carry);
                carry >>= 32;
                ++i;
            }

            // A carry past the top word of left is dropped.
            if (carry > 0)
            {
                int j = right.Length;
                while (j < left.Length && carry > 0)
                {
                    carry += left[j];
                    left[j] = (UInt32)carry;

                    carry >>= 32;
                    ++j;
                }
            }
        }
    }

}
