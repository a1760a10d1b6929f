namespace Rebex.Net
{
	/// <summary>
	/// The key exchange algorithm of a cipher.
	/// </summary>
	public enum TlsKeyExchangeAlgorithm
	{
		/// <summary>Not specified.</summary>
		None = 0,
		/// <summary>RSA key transport.</summary>
		RSA = 1,
		/// <summary>Ephemeral elliptic curve Diffie-Hellman.</summary>
		ECDHE = 7,
		/// <summary>Ephemeral finite-field Diffie-Hellman.</summary>
		DHE = 8,
	}
}
