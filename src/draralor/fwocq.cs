namespace draralor
{
	/// <summary>
	/// TLS protocol version as its wire code. wophb is no version.
	/// </summary>
	internal enum fwocq : ushort
	{
		wophb = 0,
		brnxj = 0x0300,
		djduf = 0x0301,
		ermic = 0x0302,
		dhuti = 0x0303,
		ynsxv = 0x0304,
		TLS10 = djduf,
		TLS11 = ermic,
		TLS12 = dhuti,
		TLS13 = ynsxv,
		Tls12 = dhuti,
	}
}
