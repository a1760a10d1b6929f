using System;
using System.Text;
using Rebex.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// One-time password (RFC 2289) answer to an "otp-md4/otp-md5 seq seed" login challenge, in
	/// the hexadecimal form the RFC lets servers accept.
	/// </summary>
	internal static class mreoi
	{
		public static string fnccu(HashingAlgorithm hash, int sequence, string password, string seed)
		{
			byte[] key = Fold(hash.ComputeHash(Encoding.ASCII.GetBytes(seed.ToLowerInvariant() + password)));
			for (int i = 0; i < sequence; i++)
			{
				key = Fold(hash.ComputeHash(key));
			}
			StringBuilder sb = new StringBuilder("hex:");
			foreach (byte b in key)
				sb.Append(b.ToString("x2"));
			return sb.ToString();
		}

		/// <summary>
		/// Folds an MD4/MD5 digest to 64 bits by XOR of its two halves.
		/// </summary>
		private static byte[] Fold(byte[] digest)
		{
			byte[] result = new byte[8];
			for (int i = 0; i < 8; i++)
				result[i] = (byte)(digest[i] ^ digest[i + 8]);
			return result;
		}
	}
}
