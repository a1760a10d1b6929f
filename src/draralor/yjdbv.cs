namespace draralor
{
	/// <summary>
	/// A key that signs hashes and verifies signatures of hashes.
	/// </summary>
	internal interface yjdbv
	{
		byte[] qjdxc(byte[] hash, cyshb parameters);

		bool msllk(byte[] hash, byte[] signature, cyshb parameters);
	}
}
