namespace draralor
{
	/// <summary>
	/// The change_cipher_spec record sent for middlebox compatibility (RFC 8446 D.4): one byte, 1.
	/// </summary>
	internal sealed class qotje
	{
		private static readonly qotje instance = new qotje();

		private qotje()
		{
		}

		/// <summary>The one instance.</summary>
		public static qotje ibzij
		{
			get { return instance; }
		}

		/// <summary>The record's content: a fresh copy of the single byte 1.</summary>
		public dzieq<byte> xtpyc
		{
			get { return new dzieq<byte>(new byte[] { 1 }); }
		}
	}
}
