using System;
using System.Diagnostics;

namespace draralor
{
    /// <summary>
    /// Throws ObjectDisposedException, and reports exceptions that have no caller to go to.
    /// </summary>
    internal static class ywjvt
    {
        public static void yavjm<T>()
        {
            uycel(typeof(T));
        }

        public static void uycel(Type type)
        {
            throw new ObjectDisposedException(type.FullName);
        }

        public static void xcuxk(string message, Exception exception)
        {
            Trace.WriteLine(message + " " + exception);
        }

        public static void wtkda(Exception exception)
        {
            Trace.WriteLine(exception);
        }
    }
}
