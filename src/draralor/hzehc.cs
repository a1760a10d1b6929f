using System.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// Elliptic curve point helpers.
	/// </summary>
	internal static class hzehc
	{
		/// <summary>
		/// Gets the coordinate size in bytes of an uncompressed point (0x04, X, Y).
		/// </summary>
		public static int cbrfg(byte[] point)
		{
			if (point == null || point.Length < 3 || point[0] != 4 || point.Length % 2 == 0)
				throw new CryptographicException("Unsupported EC public key.");
			return (point.Length - 1) / 2;
		}
	}
}
