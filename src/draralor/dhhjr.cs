namespace draralor
{
	/// <summary>
	/// The record content type of a TLS 1.2 message.
	/// </summary>
	internal enum dhhjr : byte
	{
		/// <summary>Handshake.</summary>
		wdmsf = 22,
	}
}
