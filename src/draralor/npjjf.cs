namespace draralor
{
	using Rebex.Security.Cryptography;

	/// <summary>
	/// Hash sizes of hashing algorithms.
	/// </summary>
	internal static class npjjf
	{
		/// <summary>
		/// The hash size of the algorithm.
		/// </summary>
		public static ykcia zlbsm(HashingAlgorithmId algorithm)
		{
			return new ykcia(HashingAlgorithm.ftpcd(algorithm).Value);
		}

		/// <summary>
		/// A zero-filled placeholder as long as a hash of the algorithm.
		/// </summary>
		public static dzieq<byte> hqxzi(HashingAlgorithmId algorithm)
		{
			return new byte[(int)zlbsm(algorithm)];
		}
	}
}
