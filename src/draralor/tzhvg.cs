/*
 * Derives a jlldc from an exception: for vzywm it queries asmcr through odmne, selecting xlloi
 * with jlldc.rhpvf as fallback; any other exception yields jlldc.rhpvf.
 */
namespace draralor
{
    using System;

    internal static class tzhvg
    {
        public static jlldc kerdx(this Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            if (exception is vzywm vzywm)
            {
                return vzywm.asmcr.odmne(khlec => khlec.xlloi, () => jlldc.rhpvf);
            }

            return jlldc.rhpvf;
        }
    }
}
