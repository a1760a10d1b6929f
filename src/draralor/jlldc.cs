namespace draralor
{
	/// <summary>
	/// Because the underlying type is byte, a cast from the single alert byte received cannot
	/// overflow. Values with no name here still cast without error.
	/// </summary>
	internal enum jlldc : byte
	{
		lnjbc = 0,
		wzitz = 10,
		qnklx = 20,
		suglw = 22,
		emxfj = 40,
		xidrj = 42,
		svyje = 43,
		wkctl = 44,
		vrfbf = 45,
		pypji = 46,
		nanjo = 47,
		zpere = 48,
		nwqkh = 49,
		voagb = 50,
		hrnza = 51,
		nhwau = 70,
		ztujv = 71,
		rhpvf = 80,
		hgkox = 86,
		zautj = 90,
		byjhb = 109,
		wnoja = 110,
		rsdxf = 112,
		ubhpp = 113,
		ozfau = 115,
		bgyba = 116,
		nmcrs = 120,
		CloseNotify = lnjbc,
		UnexpectedMessage = wzitz,
		itkhv = wzitz,
		dpfmm = qnklx,
		btkyc = suglw,
		ebwqj = emxfj,
		itiir = xidrj,
		gbkxe = nanjo,
		itqir = voagb,
		itvir = hrnza,
		hkbjr = rhpvf,
		hkmqw = byjhb,
		dnfxr = wnoja,
		xoqpc = bgyba,
	}
}
