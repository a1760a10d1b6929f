/*
 * cpxko hands out one shared cached delegate that reads DateTime.UtcNow on each call.
 */
namespace draralor
{
    using System;

    internal static class rhhpr
    {
        private static readonly Func<DateTime> utcNow = () => DateTime.UtcNow;

        public static Func<DateTime> cpxko()
        {
            return utcNow;
        }
    }
}
