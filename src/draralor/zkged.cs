namespace draralor
{
	/// <summary>
	/// Reads handshake messages from bytes (kskkv for one message type, fbryl for all).
	/// </summary>
	internal interface zkged
	{
		/// <summary>
		/// Reads one message, header included; the rest of the data is handed back.
		/// </summary>
		bgkwx<sbnsj> auqvp(dzieq<byte> data);

		/// <summary>
		/// Reads the body of a message whose header is known.
		/// </summary>
		bgkwx<sbnsj> dejcr(dzieq<byte> data, eadmj header);

		/// <summary>
		/// Reads the body of a message from a reader.
		/// </summary>
		sbnsj hicur(hywmj rawData, eadmj header);
	}
}
