namespace draralor
{
	/// <summary>
	/// TLS alert description (RFC 5246 7.2). A few messages name a value under a second name.
	/// </summary>
	internal enum qgcxo : byte
	{
		CloseNotify = 0,
		UnexpectedMessage = 10,
		BadRecordMac = 20,
		DecryptionFailed = 21,
		RecordOverflow = 22,
		HandshakeFailure = 40,
		IllegalParameter = 47,
		DecodeError = 50,
		DecryptError = 51,
		ProtocolVersion = 70,
		lnwqc = IllegalParameter,
		rxnap = DecodeError,
		xwgyy = DecodeError,
	}
}
