namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// How a CMS signer or recipient names its certificate.
	/// </summary>
	public enum SubjectIdentifierType
	{
		IssuerAndSerialNumber,
		SubjectKeyIdentifier,
		OriginatorKey,
	}
}
