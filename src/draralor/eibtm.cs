using System;
using System.Runtime.InteropServices;

namespace draralor
{
	/// <summary>
	/// Unmanaged string helpers for the CNG calls.
	/// </summary>
	internal static class eibtm
	{
		/// <summary>
		/// Copies the string to unmanaged memory as a null-terminated UTF-16 string; the caller frees it with FreeHGlobal.
		/// </summary>
		public static IntPtr fpxww(string value)
		{
			return Marshal.StringToHGlobalUni(value);
		}
	}
}
