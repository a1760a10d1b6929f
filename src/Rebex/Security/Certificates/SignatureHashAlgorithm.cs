namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Hash algorithm of a signature.
	/// </summary>
	public enum SignatureHashAlgorithm
	{
		Unsupported = 0,
		MD4,
		MD5,
		SHA1,
		SHA224,
		SHA256,
		SHA384,
		SHA512,
		MD5SHA1,
	}
}
