namespace draralor
{
	/// <summary>
	/// Diffie-Hellman group and key values, each an unsigned big-endian number: prime P, generator G,
	/// private value X and public value Y (X and Y may be null).
	/// </summary>
	internal class DiffieHellmanParameters
	{
		public byte[] P;
		public byte[] G;
		public byte[] X;
		public byte[] Y;
	}
}
