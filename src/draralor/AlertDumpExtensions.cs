/*
 * Turns an optional alert into text by passing odmne a mapping that calls the alert's gjktr and a
 * fallback returning NoAlertText; a null optional throws.
 */
using System;

namespace draralor
{
    internal static class AlertDumpExtensions
    {
        public const string NoAlertText = "None.";

        public static string ToDumpString(this deqwe<khlec> optAlert)
        {
            if (optAlert == null)
                throw new ArgumentNullException("optAlert");

            return optAlert.odmne<string>(alert => alert.gjktr(), () => NoAlertText);
        }
    }
}
