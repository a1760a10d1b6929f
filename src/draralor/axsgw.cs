namespace draralor
{
	/// <summary>
	/// Constants of the TLS 1.3 engine.
	/// </summary>
	internal static class axsgw
	{
		/// <summary>
		/// An empty byte array.
		/// </summary>
		public static readonly byte[] cmxro = new byte[0];

		/// <summary>
		/// The number of records sent or received with one key before the key is updated
		/// (2^24, well below the AEAD limits of RFC 8446 5.5).
		/// </summary>
		public const ulong cqjla = 1UL << 24;
	}
}
