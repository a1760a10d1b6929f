namespace draralor
{
	using System;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// The hash service of the TLS 1.3 engine.
	/// </summary>
	internal interface dcdxd : IDisposable
	{
		/// <summary>
		/// A hashing algorithm instance.
		/// </summary>
		HashingAlgorithm mkcwq(HashingAlgorithmId algorithm);

		/// <summary>
		/// A new transcript hash.
		/// </summary>
		fgycu ozxha(HashingAlgorithmId algorithm);

		/// <summary>
		/// The hash algorithm of a cipher suite.
		/// </summary>
		HashingAlgorithmId qntot(mnahm cipherSuite);

		/// <summary>
		/// A new transcript hash for a cipher suite.
		/// </summary>
		fgycu svgwp(mnahm cipherSuite);
	}
}
