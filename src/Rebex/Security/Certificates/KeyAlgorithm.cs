namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Public key algorithm of a certificate or key.
	/// </summary>
	public enum KeyAlgorithm
	{
		Unsupported = 0,
		RSA,
		DSA,
		ECDsa,
		ED25519,
	}
}
