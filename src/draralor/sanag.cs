using System;

namespace draralor
{
	/// <summary>
	/// What the platform's CNG offers.
	/// </summary>
	internal static class sanag
	{
		/// <summary>
		/// Determines whether CNG has the curves beyond NIST P-256/384/521 (brainpool, secp256k1, Curve25519): Windows 10 and later.
		/// </summary>
		public static bool xmytn()
		{
			return OperatingSystem.IsWindowsVersionAtLeast(10);
		}
	}
}
