using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	internal static class CryptoHelper
	{
		/// <summary>
		/// True when the system allows only FIPS-approved algorithms.
		/// </summary>
		public static bool UseFipsAlgorithmsOnly
		{
			get { return CryptoConfig.AllowOnlyFipsAlgorithms; }
		}

		/// <summary>
		/// True where the CNG/BCrypt algorithms are available (Windows).
		/// </summary>
		public static bool clkoe
		{
			get { return OperatingSystem.IsWindows(); }
		}

		public static byte[] GetRandomBytes(int length)
		{
			return RandomNumberGenerator.GetBytes(length);
		}

		/// <summary>
		/// Checks the key and IV passed to CreateEncryptor/CreateDecryptor against the algorithm's
		/// legal sizes and copies them.
		/// </summary>
		public static void ebpdh(ref byte[] key, ref byte[] iv, int keySize, int blockSize, CipherMode mode, KeySizes[] legalKeySizes)
		{
			if (key == null)
				throw new ArgumentNullException("key");

			int bits = key.Length * 8;
			bool legal = false;
			foreach (KeySizes sizes in legalKeySizes)
			{
				if (bits >= sizes.MinSize && bits <= sizes.MaxSize && (sizes.SkipSize == 0 ? bits == sizes.MinSize : (bits - sizes.MinSize) % sizes.SkipSize == 0))
					legal = true;
			}
			if (!legal)
				throw new CryptographicException("Specified key is not a valid size for this algorithm.");
			key = (byte[])key.Clone();

			if (mode == CipherMode.ECB)
			{
				iv = null;
				return;
			}
			if (iv == null)
				throw new ArgumentNullException("iv");
			if (iv.Length != blockSize / 8)
				throw new CryptographicException("Specified initialization vector (IV) does not match the block size for this algorithm.");
			iv = (byte[])iv.Clone();
		}
	}
}
