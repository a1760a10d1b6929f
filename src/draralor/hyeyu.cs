namespace draralor
{
	/// <summary>
	/// TLS named group (RFC 8446 4.2.7). zwjbg is no group.
	/// </summary>
	internal enum hyeyu : ushort
	{
		zwjbg = 0,
		owcaa = 23,
		dhpqj = 24,
		lkeoh = 25,
		ceivw = 29,
		bhzne = 30,
		dqone = 0x0100,
		zvjce = 0x0101,
		axpjo = 0x0102,
		iugji = 0x0103,
		vtxvz = 0x0104,
	}
}
