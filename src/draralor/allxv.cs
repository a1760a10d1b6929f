namespace draralor
{
	/// <summary>
	/// TLS signature scheme (RFC 8446 4.2.3). geprn is no scheme.
	/// </summary>
	internal enum allxv : ushort
	{
		geprn = 0,
		bvusr = 0x0201,
		xsgnp = 0x0203,
		rpnvu = 0x0401,
		nbxdr = 0x0403,
		addts = 0x0501,
		jbtal = 0x0503,
		uzhdf = 0x0601,
		uxumc = 0x0603,
		gtvll = 0x0804,
		glfck = 0x0805,
		zmimn = 0x0806,
		vtwdq = 0x0807,
		fgmad = 0x0808,
		pvmkz = 0x0809,
		cjqrl = 0x080A,
		adwsy = 0x080B,
	}
}
