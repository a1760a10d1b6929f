/*
 * Case-insensitive prefix predicates over algorithm names, built once in the static constructor.
 * ftmmd tests for a non-null, non-empty string, and ofivd, gdhqq and wuyda each combine it with an
 * rsa, dsa or dh prefix test through qsgsb.vllyw.
 */
using System;

namespace draralor
{
    /// <summary>
    /// Algorithm name predicates
    /// </summary>
    internal static class szgov
    {
        public static Func<string, bool> ftmmd { get; private set; }

        public static Func<string, bool> ofivd { get; private set; }

        public static Func<string, bool> gdhqq { get; private set; }

        public static Func<string, bool> wuyda { get; private set; }

        static szgov()
        {
            ftmmd = IsNotEmpty;
            ofivd = qsgsb.vllyw(ftmmd, IsRsa);
            gdhqq = qsgsb.vllyw(ftmmd, IsDsa);
            wuyda = qsgsb.vllyw(ftmmd, izrep);
        }

        private static bool IsDsa(string n)
        {
            return n.StartsWith("dsa", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsRsa(string n)
        {
            return n.StartsWith("rsa", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsNotEmpty(string n)
        {
            return !string.IsNullOrEmpty(n);
        }

        /// <summary>
        /// Prefix logic
        /// </summary>
        /// <param name="n"></param>
        public static bool izrep(string n)
        {
            // Uses an ordinal ignore-case comparison, so "DH" and "dhKey" both match; when called
            // directly it needs a non-null string.
            return n.StartsWith("dh", StringComparison.OrdinalIgnoreCase);
        }
    }
}
