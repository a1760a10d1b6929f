namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Hash algorithm identifier.
	/// </summary>
	public enum HashingAlgorithmId
	{
		MD4 = 1,
		MD5,
		SHA1,
		SHA224,
		SHA256,
		SHA384,
		SHA512,
	}
}
