namespace draralor
{
	internal enum hvxvq : ushort
	{
		fwdut = 0,
		xjnxm = 1,
		hnkzn = 5,
		utfij = 10,
		kokob = 13,
		svwpn = 14,
		tdrfv = 15,
		kdmfx = 16,
		uvtfj = 18,
		yrgtm = 19,
		somru = 20,
		rmpsb = 21,
		cnyjs = 41,
		dwfed = 42,
		qgalo = 43,
		oueed = 44,
		aocdu = 45,
		frzke = 47,
		xoudu = 48,
		hxknf = 49,
		cmcqv = 50,
		mnadf = 51,
	}
}
