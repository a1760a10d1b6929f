namespace draralor
{
	/// <summary>
	/// Serialized TLS records, ready to be sent.
	/// </summary>
	internal sealed class nklao
	{
		public nklao(dzieq<byte> records)
		{
			sohru = records;
		}

		public dzieq<byte> sohru { get; private set; }
	}
}
