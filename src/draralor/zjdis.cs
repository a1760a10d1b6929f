using System;

namespace draralor
{
    /// <summary>
    /// Creates the exceptions that argument checks throw.
    /// </summary>
    internal static class zjdis
    {
        public static ArgumentOutOfRangeException cpbwk(string paramName, object actualValue, string message)
        {
            return new ArgumentOutOfRangeException(paramName, actualValue, message);
        }
    }
}
