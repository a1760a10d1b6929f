using System.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// RSA parameter helpers.
	/// </summary>
	internal static class qkruf
	{
		/// <summary>
		/// Drops the leading zero bytes of the modulus and the exponent, so their lengths give the key size.
		/// </summary>
		public static void jefjs(ref RSAParameters parameters)
		{
			parameters.Modulus = TrimLeadingZeros(parameters.Modulus);
			parameters.Exponent = TrimLeadingZeros(parameters.Exponent);
		}

		private static byte[] TrimLeadingZeros(byte[] value)
		{
			int start = 0;
			while (start < value.Length - 1 && value[start] == 0)
				start++;
			if (start == 0)
				return value;
			var trimmed = new byte[value.Length - start];
			System.Array.Copy(value, start, trimmed, 0, trimmed.Length);
			return trimmed;
		}
	}
}
