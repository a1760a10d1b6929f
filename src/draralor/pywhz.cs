/*
 * Extension methods that append formatted text to a StringBuilder using the invariant culture, so
 * numbers and dates come out the same on every machine whatever its locale.
 */
using System;
using System.Globalization;
using System.Text;

namespace draralor
{
    static class pywhz
    {
        public static void spwya(this StringBuilder builder, string format, object arg0)
        {
            // Each overload rejects a null builder up front with an ArgumentNullException naming
            // the parameter.
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }

            builder.AppendFormat(CultureInfo.InvariantCulture, format, arg0);
        }

        public static void spwya(this StringBuilder builder, string format, object arg0, object arg1)
        {
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }

            builder.AppendFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
        }

        public static void spwya(this StringBuilder builder, string format, params object[] args)
        {
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }

            builder.AppendFormat(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Formats arg0 alone through "{0}"; a null arg0 appends nothing.
        /// </summary>
        public static void nckbk(this StringBuilder builder, object arg0)
        {
            spwya(builder, "{0}", arg0);
        }
    }
}
