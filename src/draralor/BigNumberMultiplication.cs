/*
 * Multiplies two little-endian word arrays into temp one column at a time: output word i sums
 * every left[a] * right[b] with a + b = i, stores the low 32 bits and carries the rest to the next
 * column. temp must hold left.Length + right.Length words; every one of them is written, so its
 * prior contents do not matter.
 */
using System;
using System.Threading;

namespace draralor
{
    /// <summary>
    /// Represents an unsigned arbitrary precision number
    /// </summary>
    internal static class BigNumberMultiplication
    {
        public static void Multiply(uint[] left, uint[] right, uint[] temp)
        {
            ulong carry = 0, carryMult = 0;
            int l, r;

            // Swaps the two local references so left is the shorter; the caller's arrays are not
            // changed.
            if (right.Length < left.Length)
            {
                right = Interlocked.Exchange(ref left, right);
            }

            // left is shorter
            // Multiple left by right
            {
                int i = 0;
                while (i < left.Length)
                {
                    int j = i;

                    int k = 0;
                    while (j >= 0)
                    {
                        ulong product = (UInt64)left[j] * (UInt64)right[k];

                        // Low and high halves of each product are summed separately, so each
                        // addition adds less than 2^32 to its accumulator.
                        carry += (UInt32)product;

                        carryMult += product >> 32;

                        j--;
                        k++;
                    }

                    temp[i] = ((UInt32)carry);
                    // The overflow of the low sum and all high halves move into the next column.
                    carry = (carry >> 32) + carryMult;
                    carryMult = 0;

                    ++i;
                }
            }

            // Middle columns pair every word of left with a sliding run of right.
            for (l = left.Length; l < right.Length; l++)
            {
                r = left.Length - 1;
                int j = l - r;
                while (r >= 0)
                {
                    ulong product = (UInt64)left[r] * (UInt64)right[j];

                    carry += (UInt32)product;

                    carryMult += product >> 32;

                    r--;
                    j++;
                }

                temp[l] = ((UInt32)carry);
                carry = (carry >> 32) + carryMult;
                carryMult = 0;
            }

            // Top columns shrink; for the last one the inner loop is empty and only the carry is
            // stored, e.g. left = {2}, right = {3, 4} gives temp = {6, 8, 0}.
            l = right.Length;
            while (l < left.Length + right.Length)
            {
                r = left.Length - 1;
                for (int j = l - r;
                    j < right.Length;
                    j++)
                {
                    ulong product = (UInt64)left[r] * (UInt64)right[j];

                    carry += (UInt32)product;

                    carryMult += product >> 32;

                    r--;
                }

                temp[l] = ((UInt32)carry);
                carry = (carry >> 32) + carryMult;
                carryMult = 0;

                l++;
            }
        }
    }

}
