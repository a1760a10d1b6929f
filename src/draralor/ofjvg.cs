namespace draralor
{
	using Rebex.Security.Cryptography;

	/// <summary>
	/// The hash size of a hashing algorithm instance.
	/// </summary>
	internal static class ofjvg
	{
		public static ykcia ofcnk(HashingAlgorithm algorithm)
		{
			return npjjf.zlbsm(algorithm.Algorithm);
		}
	}
}
