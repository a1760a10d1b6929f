namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Authenticated Encryption with Associated Data and corresponding Message Authentication Tag
	/// </summary>
	internal interface IGcmTransformProvider
	{
		/// <summary>
		/// Creates the encryptor.
		/// </summary>
		IGcmEncryptor CreateEncryptor(byte[] rgbKey, kqtk parameters);

		/// <summary>
		/// Creates the decryptor.
		/// </summary>
		IGcmDecryptor CreateDecryptor(byte[] rgbKey, kqtk parameters);
	}
}
