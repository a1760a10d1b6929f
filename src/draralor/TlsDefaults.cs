namespace draralor
{
	/// <summary>
	/// Default values of TLS fields: the client and server randoms (RFC 8446 4.1.2, 32 bytes),
	/// all zero.
	/// </summary>
	internal static class TlsDefaults
	{
		public static dzieq<byte> ClientRandom
		{
			get { return new byte[32]; }
		}

		public static dzieq<byte> ServerRandom
		{
			get { return new byte[32]; }
		}
	}
}
