namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Asymmetric key algorithm identifier.
	/// </summary>
	public enum AsymmetricKeyAlgorithmId
	{
		RSA = 1,
		DSA,
		DiffieHellman,
		ECDsa,
		ECDH,
		EdDsa,
	}
}
