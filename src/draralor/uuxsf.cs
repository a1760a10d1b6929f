namespace draralor
{
	/// <summary>
	/// PSK key exchange mode (RFC 8446 4.2.9).
	/// </summary>
	internal enum uuxsf : byte
	{
		ceudq = 0,
		txlhj = 1,
	}
}
