namespace draralor
{
	/// <summary>
	/// Certificate type of a certificate entry (RFC 7250).
	/// </summary>
	internal enum exmrs : byte
	{
		zarvh = 0,
		ivcvh = 1,
		faqqw = 2,
	}
}
