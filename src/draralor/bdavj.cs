namespace draralor
{
	/// <summary>
	/// The server software, detected from the welcome, FEAT, SYST and login replies; dlumr is
	/// unknown. The connect code names some servers readably: GlobalSCAPE EFT is rmtvv, ProFTPD
	/// ccexd, Gene6 nqqyx and vsFTPd walqh (their version checks match); the other readable names
	/// show no obfuscated counterpart and stand on their own.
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
		MicrosoftIis5,
		WsFtp,
		XfbGateway,
		ZFtpServer,
		ServU,
		SecureTransport,
		VShell,
		BulletProof,
		Titan,
		PureFtpd,
		CerberusFtp,
	}
}
