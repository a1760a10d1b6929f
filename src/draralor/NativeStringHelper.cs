using System;

namespace draralor
{
    /// <summary>
    /// Helpers for copying strings into unmanaged memory.
    /// </summary>
    static class NativeStringHelper
    {
        [System.Security.SecuritySafeCritical]
        public
            static System.IntPtr ToHGlobalUni(string value)
        {
            if (value == null)
                return System.IntPtr.Zero;

            // The caller owns this block and frees it with Marshal.FreeHGlobal.
            return System.Runtime.InteropServices.Marshal.StringToHGlobalUni(value);
        }
    }
}
