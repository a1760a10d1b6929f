namespace draralor
{
	/// <summary>
	/// Each value is the two version bytes read as one big-endian ushort: 769 is 0x0301 and 772 is
	/// 0x0304.
	/// </summary>
	internal enum fwocq : ushort
	{
		wophb = 0,
		djduf = 769,
		ermic = 770,
		dhuti = 771,
		ynsxv = 772,
		brnxj = 0x0300,
		TLS10 = djduf,
		TLS11 = ermic,
		TLS12 = dhuti,
		TLS13 = ynsxv,
		Tls12 = dhuti,
	}
}
