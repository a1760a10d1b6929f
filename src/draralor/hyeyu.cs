namespace draralor
{
	internal enum hyeyu : ushort
	{
		zwjbg = 0,
		owcaa = 23,
		dhpqj = 24,
		lkeoh = 25,
		ceivw = 29,
		bhzne = 30,
		/// <summary>
		/// Ffdhe groups begin at 256 (0x0100), so they do not overlap with the elliptic-curve range
		/// below 256.
		/// </summary>
		dqone = 256,
		zvjce = 257,
		axpjo = 258,
		iugji = 259,
		vtxvz = 260,
	}
}
