namespace draralor
{
	/// <summary>
	/// The server software, detected from the welcome, FEAT, SYST and login replies; dlumr is
	/// unknown.
	/// </summary>
	internal enum bdavj
	{
		dlumr,
		tspqt,
		wzlmu,
		ccexd,
		nqqyx,
		akzgi,
		vjuhx,
		hihjd,
		nxoka,
		utpil,
		rmtvv,
		dxhcj,
		blveb,
		psrpd,
		nrjoc,
		rihdr,
		ghmll,
		wqfkf,
		uyiui,
		walqh,
		/// <summary>The server whose 150, 226 and 451 replies carry a second line that FtpResponse drops.</summary>
		Ipv4,
	}
}
