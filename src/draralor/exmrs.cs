namespace draralor
{
	/// <summary>
	/// Certificate type of a certificate entry (RFC 7250).
	/// </summary>
	internal enum exmrs : byte
	{
		zarvh = 0,
		faqqw = 2,
	}
}
