using System;
using System.Linq;

namespace draralor
{
    /// <summary>
    /// Represents an arbitrary precision number.
    /// </summary>
    internal static class OleConversion
    {   /// <summary>
        /// Convert from OLE currency
        /// </summary>
        /// <param name="cy">OLE currency value</param>
        /// <returns>Result of operation</returns>
        public static decimal FromOleCurrency(long cy)
        {
            // OLE currency is a 64-bit integer scaled by 10000, so 12345 gives 1.2345m.
            decimal d = decimal.FromOACurrency(cy);
            return d;
        }

        /// <summary>
        /// Convert from OLE datetime
        /// </summary>
        /// <param name="left">OLE datetime value</param>
        /// <returns>Result of operation</returns>
        public static DateTime FromOleDate(double left)
        {
            // Whole part is days and the fraction is time of day. Values outside the OLE date
            // range throw ArgumentException.
            return DateTime.FromOADate(left);
        }
        /// <summary>
        /// Convert to OLE currency
        /// </summary>
        /// <param name="d">decimal value</param>
        /// <returns>Result of operation</returns>
        public static long ToOleCurrency(decimal d)
        {
            // Scales by 10000, so 1.2345m gives 12345.
            return decimal.ToOACurrency(d);
        }
        /// <summary>
        /// Convert to OLE datetime
        /// </summary>
        /// <param name="dt">Datetime value</param>
        /// <returns>Result of operation</returns>
        public static double ToOleDate(DateTime dt)
        {
            // DateTime.MinValue gives 0.
            return dt.ToOADate();
        }

    }
}
