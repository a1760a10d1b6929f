namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Encoding of a signature: <see cref="Pkcs"/> is the DER form (an RSA block, or a SEQUENCE of r and s),
	/// <see cref="Raw"/> is r and s side by side, <see cref="Ietf"/> is the form defined for EdDSA.
	/// </summary>
	public enum SignatureFormat
	{
		Pkcs = 0,
		Raw,
		Ietf,
	}
}
