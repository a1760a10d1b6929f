namespace Rebex.Net
{
	/// <summary>
	/// The record MAC algorithm of a cipher.
	/// </summary>
	public enum TlsMacAlgorithm
	{
		/// <summary>None, as with AEAD ciphers.</summary>
		None = 0,
	}
}
