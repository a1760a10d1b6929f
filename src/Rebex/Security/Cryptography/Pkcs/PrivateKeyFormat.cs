namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// The format in which <see cref="PrivateKeyInfo.Save"/> writes a private key.
	/// </summary>
	public enum PrivateKeyFormat
	{
		/// <summary>
		/// Unencrypted DER-encoded PKCS #8.
		/// </summary>
		RawPkcs8,
	}
}
