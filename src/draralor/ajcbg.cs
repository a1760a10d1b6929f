namespace draralor
{
	using System.Security.Cryptography;

	/// <summary>
	/// AES-GCM transforms over .NET's AesGcm.
	/// </summary>
	internal static class ajcbg
	{
		/// <summary>
		/// An AES-GCM encryption transform.
		/// </summary>
		public static ioimn ggrra(byte[] key, int blockSize, int tagSize)
		{
			return Create(key, tagSize);
		}

		/// <summary>
		/// An AES-GCM decryption transform.
		/// </summary>
		public static blxyy nfdxe(byte[] key, int blockSize, int tagSize)
		{
			return Create(key, tagSize);
		}

		private static AesGcmTransform Create(byte[] key, int tagSize)
		{
			var aes = new AesGcm(key, tagSize);
			return new AesGcmTransform(aes);
		}

		private sealed class AesGcmTransform : lmjgk
		{
			public AesGcmTransform(AesGcm aes)
				: base(aes, (n, p, c, t, a) => { aes.Encrypt(n, p, c, t, a); return true; }, (n, c, t, p, a) => { aes.Decrypt(n, c, t, p, a); return true; })
			{
			}
		}
	}
}
