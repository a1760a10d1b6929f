/*
 * Divides one little-endian array of 32-bit words (index 0 least significant) by another, leaving
 * the quotient in a caller array and the remainder in place of the numerator. Divide handles zero
 * lengths and short numerators itself, then sends single-word denominators to DivideBySingle and
 * longer ones to DivideByMultiple. DivideByMultiple estimates each quotient word from the shifted
 * top words of both operands and corrects it by multiply and subtract. Both workers update lenNum
 * by reference, so on return it is the remainder's word count.
 */
using System;

namespace draralor
{
    /// <summary>
    /// Represents an unsigned arbitrary precision number
    /// </summary>
    internal static class BigNumberDivision
    {
        /// <summary>
        /// Division
        /// </summary>
        /// <param name="num">Numerator</param>
        /// <param name="lenNum">Numerator length</param>
        /// <param name="den">Denominator</param>
        /// <param name="lenDen">Denominator length</param>
        /// <param name="quot">Quotient</param>
        /// <param name="lenQuot">Quotient length</param>
        public static void Divide(UInt32[] num, ref int lenNum, UInt32[] den, int lenDen, UInt32[] quot, out int lenQuot)
        {
            // A zero-length denominator is the value zero.
            if (lenDen == 0) throw new DivideByZeroException();

            int isLenNumNonZero = lenNum != 0 ? 1 : 0;
            if (isLenNumNonZero == 0)
            {
                lenQuot = 0;
                return;
            }
            // A numerator with fewer words than the denominator gives a zero quotient, and num
            // with lenNum is already the remainder.
            if (lenNum < lenDen)
            {
                lenQuot = 0;
                return;
            }

            if (lenDen == 1)
            {
                DivideBySingle(num, ref lenNum, den[0], quot, out lenQuot);
            }
            else
            {
                DivideByMultiple(num, ref lenNum, den, lenDen, quot, out lenQuot);
            }
        }
        /// <summary>
        /// Single precision division:
        /// num  - numerator;
        /// lenNum - numerator length;
        /// den - denominator;
        /// res - quotient;
        /// returns remainder
        /// </summary>
        private static void DivideBySingle(UInt32[] num, ref int lenNum, UInt32 den, UInt32[] res, out int lenRes)
        {
            // With one numerator word the quotient is always written and lenRes is 1, even when
            // the quotient is 0; the remainder replaces num[0].
            if (lenNum == 1)
            {
                UInt32 n = num[0];
                UInt32 q = n / den;
                if (res != null) res[0] = q;
                lenRes = 1;

                UInt32 rm = n - (q * den);
                num[0] = rm;
                if (rm == 0)
                {
                    lenNum = 0;
                }
            }
            else
            {
                lenRes = 0;
                int i = lenNum;
                while (i != 0)
                {
                    // Each step divides the 64-bit value formed from the running remainder word
                    // num[i] and the next lower word by den; the top step uses 0 as its high word
                    // because num[lenNum] lies outside the number.
                    UInt64 n = CombineWords(i == lenNum ? 0 : num[i], num[i - 1]);
                    UInt64 q = n / den;
                    if (q > 0)
                    {
                        UInt64 rm = q * den;
                        // The true remainder n - q*den is below den, so it fits in the low word,
                        // and subtracting only the low 32 bits of q*den yields it; e.g. num = {5,
                        // 1}, den = 2: n = 2^32 + 5, q = 2^31 + 2, num[0] = 5 - 4 = 1.
                        num[i - 1] -= (UInt32)rm;

                        if (res != null)
                        {
                            res[i - 1] = (UInt32)q;
                            if (lenRes == 0)
                            {
                                // Words are visited from the top, so the first nonzero quotient
                                // word is the highest, and its index plus one is the quotient
                                // length.
                                lenRes = i;
                            }
                        }
                    }
                    --i;
                }
                // The remainder ends in num[0]; higher words are not cleared, so lenNum alone
                // marks it as one word or none.
                lenNum = num[0] != 0 ? 1 : 0;
            }
        }
        /// <summary>
        /// Multiple precision division:
        /// num - numerator, returns remainder;
        /// lenNum - numerator length;
        /// den - denominator;
        /// lenDen - denominator length;
        /// res - quotient;
        /// lenRes - quotient length
        /// </summary>
        private static void DivideByMultiple(UInt32[] num, ref int lenNum, UInt32[] den, int lenDen, UInt32[] res, out int lenRes)
        {
            // memcmp_gr
            int cmp = CompareFromTop(num, lenNum - 1, den, lenDen - 1);

            int isGreaterOrEqual = cmp >= 0 ? 1 : 0;

            // If the top lenDen words of num are at least den, the quotient gets one extra word:
            // with 3 numerator words and 2 denominator words lenRes is 2, otherwise 1.
            lenRes = lenNum - lenDen + isGreaterOrEqual;
            UInt32 hiDen = den[lenDen - 1];
            UInt32 lowHiDen = den[lenDen - 2];

            // shift left normalization
            int c = yimxr.zajxh(hiDen);
            int d = 31 - c;
            UInt32 nmzHiDen;
            UInt32 nmzLowHiDen;

            // d is the left shift applied to the top denominator words; d == 0 needs its own
            // branch because C# masks 32-bit shift counts, so a shift by 32 - 0 would act as no
            // shift and OR in the whole lower word.
            if (d != 0)
            {
                nmzHiDen = hiDen << d | lowHiDen >> 32 - d;
                nmzLowHiDen = lowHiDen << d | (UInt32)(lenDen >= 3 ? den[lenDen - 3] >> 32 - d : 0);
            }
            else
            {
                nmzHiDen = hiDen;
                nmzLowHiDen = lowHiDen;
            }

            // i stays equal to j + lenDen, so num[i] is the word just above the window num[j..i-1]
            // being reduced; reading it as 0 when i >= lenNum keeps the access inside the number.
            int i = isGreaterOrEqual == 0 ? lenNum - 1 : lenNum;
            int j = lenRes - 1;
            while (j >= 0)
            {
                UInt32 hiNum = i >= lenNum ? 0 : num[i];
                UInt32 numi = num[i - 1];
                UInt32 numim2 = (UInt32)(i - 2 >= 0 ? num[i - 2] : 0);
                UInt64 hiLowNum = hiNum;
                UInt64 normHiLowNum;
                UInt32 nmzLowNum;
                UInt32 nmzLowLowNum;
                if (d != 0)
                {
                    nmzLowLowNum = (UInt32)(i - 3 >= 0 ? num[i - 3] : 0) >> 32 - d;
                    // These are the top 64 bits of three numerator words, shifted by the same d as
                    // the denominator, so the estimate divides like-scaled values.
                    normHiLowNum = (hiLowNum << 32 + d) | (UInt64)numi << d | (UInt64)(numim2 >> 32 - d);
                    nmzLowNum = numim2 << d | nmzLowLowNum;
                }
                else
                {
                    normHiLowNum = hiLowNum << 32 | numi;
                    nmzLowNum = numim2;
                }
                UInt64 r = normHiLowNum / nmzHiDen;
                UInt64 s = normHiLowNum % nmzHiDen;
                // A quotient word must fit in 32 bits; clamping moves the excess into the
                // remainder, e.g. r = 0x100000001 becomes 0xffffffff and s grows by 2 * nmzHiDen.
                if (r >= 0xffffffff)
                {
                    s += (r - 0xffffffff) * nmzHiDen;
                    r = 0xffffffff;
                }

                // The estimate is checked against the second denominator word and lowered while
                // too large; the loop stops once s needs more than 32 bits, since s must serve as
                // a high word.
                while (s <= 0xffffffff && r * nmzLowHiDen > CombineWords((UInt32)s, nmzLowNum))
                {
                    s += nmzHiDen;
                    r--;
                }

                if (r > 0)
                {
                    // Subtracts r * den from the window word by word; product carries the high
                    // part forward plus one for each borrow.
                    UInt64 product = 0;
                    int k = j;
                    for (int n = 0; n < lenDen; n++)
                    {
                        product += r * den[n];
                        UInt32 plow = (UInt32)product;
                        product >>= 32;
                        if (num[k] < plow)
                        {
                            ++product;
                        }
                        num[k] -= plow;
                        ++k;
                    }
                    // A final borrow larger than the top word means the window went negative, so r
                    // was one too big: den is added back once and the last carry out is dropped.
                    if (product > hiNum)
                    {
                        // Correction
                        r -= 1;
                        product = 0;
                        for (int n = 0; n < lenDen; n++)
                        {
                            product += (UInt64)den[n] + num[j + n];
                            num[j + n] = (UInt32)product;
                            product >>= 32;
                        }
                    }

                    // The top word consumed by this step is removed from the active length.
                    lenNum = j + lenDen;
                }

                int isResNULL = (res != null) ? 0 : 1;
                if (isResNULL == 0)
                {
                    // A quotient word is stored only when a quotient array was given.
                    res[j] = (UInt32)r;
                }


                --j;
                --i;
            }

            // The remainder is below den, so it fits in lenDen words; leading zero words are then
            // trimmed.
            lenNum = lenDen;
            while (lenNum > 0 && num[lenNum - 1] == 0)
            {
                --lenNum;
            }
        }
        private static UInt64 CombineWords(
             UInt32 num
           , UInt32 lowNum
        )
        {
            return ((UInt64)num << 32) | (UInt64)lowNum;
        }
        /// <summary>
        /// Compares word by word downward from the given top indexes and stops when either side
        /// runs out, so equal compared words give 0 even if lengths differ.
        /// </summary>
        private static int CompareFromTop(UInt32[] left, int leftPosition, UInt32[] right, int rightPosition)
        {
            for (int indexLeft = leftPosition, indexRight = rightPosition; indexLeft >= 0 && indexRight >= 0; --indexLeft, --indexRight)
            {
                UInt32 leftDig = left[indexLeft];
                UInt32 rightDig = right[indexRight];
                if (leftDig < rightDig) return -1;
                else if (leftDig > rightDig) return 1;
            }
            return 0;
        }
    }
}
