namespace Rebex.Net
{
	/// <summary>
	/// The record MAC algorithm of a cipher.
	/// </summary>
	public enum TlsMacAlgorithm
	{
		/// <summary>None, as with AEAD ciphers.</summary>
		None = 0,
		/// <summary>HMAC-SHA1.</summary>
		SHA1 = 2,
		/// <summary>HMAC-SHA256.</summary>
		SHA256 = 3,
		/// <summary>HMAC-SHA384.</summary>
		SHA384 = 4,
	}
}
