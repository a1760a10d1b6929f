namespace draralor
{
	using Rebex.Security.Cryptography;

	/// <summary>
	/// The hash service of the TLS 1.3 engine: SHA-384 for TLS_AES_256_GCM_SHA384, SHA-256 for
	/// the other suites (RFC 8446 B.4).
	/// </summary>
	internal class iyldm : dcdxd
	{
		public HashingAlgorithm mkcwq(HashingAlgorithmId algorithm)
		{
			return new HashingAlgorithm(algorithm);
		}

		public fgycu ozxha(HashingAlgorithmId algorithm)
		{
			return new fgycu(algorithm);
		}

		public HashingAlgorithmId qntot(mnahm cipherSuite)
		{
			lokxk.CheckCipherSuite(cipherSuite);
			return cipherSuite == mnahm.ffocu ? HashingAlgorithmId.SHA384 : HashingAlgorithmId.SHA256;
		}

		public fgycu svgwp(mnahm cipherSuite)
		{
			return ozxha(qntot(cipherSuite));
		}

		public void Dispose()
		{
		}
	}
}
