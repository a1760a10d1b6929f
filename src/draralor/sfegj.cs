namespace draralor
{
	/// <summary>
	/// Authenticated Encryption with Associated Data and corresponding Message Authentication Tag
	/// </summary>
	internal interface sfegj
	{
		/// <summary>
		/// Creates the encryptor.
		/// </summary>
		ioimn vzpth(byte[] rgbKey, gfzld parameters);

		/// <summary>
		/// Creates the decryptor.
		/// </summary>
		blxyy xxunz(byte[] rgbKey, gfzld parameters);
	}
}
