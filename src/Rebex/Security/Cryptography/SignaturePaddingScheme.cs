namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// RSA signature padding: PKCS #1 v1.5 (<see cref="Default"/>) or PSS.
	/// </summary>
	public enum SignaturePaddingScheme
	{
		Default = 0,
		Pss,
	}
}
