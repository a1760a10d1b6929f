namespace draralor
{
	/// <summary>
	/// Where an FtpItem comes from: the listing format that parsed it (dwong is a complete
	/// OpenVMS line), a user's constructor (jwjtq), an ItemParse handler (ylbzd) or the
	/// SIZE/MDTM probe (ynvsh). A held NameList item may be the first half of a wrapped line.
	/// </summary>
	internal enum ucosz
	{
		NameList,
		Mlsd,
		Eplf,
		Unix,
		dwong,
		OpenVMSIncomplete,
		Win,
		Os2,
		Mvs,
		NonStop,
		Mailbox,
		As400,
		jwjtq,
		ylbzd,
		ynvsh,
	}
}
