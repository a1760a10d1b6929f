namespace draralor
{
	/// <summary>
	/// Named groups of the elliptic curves, including those TLS 1.3 does not use (RFC 7027).
	/// </summary>
	internal enum fbxws : ushort
	{
		vljue = 23,
		tgoke = 24,
		mnxop = 25,
		dqxtc = 26,
		rqfhf = 27,
		qghug = 28,
		vyngf = 29,
	}
}
