using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	/// <summary>
	/// Signs the encoding of a new certificate: vajav names the signature algorithm, phvkn signs.
	/// </summary>
	internal interface jdnvb
	{
		AlgorithmIdentifier vajav { get; }

		byte[] phvkn(byte[] data);
	}
}
