namespace draralor
{
	/// <summary>
	/// The SFTP server software, as told by its identification string (Sftp's server detection);
	/// nfauk when unknown. Some brands get workarounds.
	/// </summary>
	internal enum aursy
	{
		nfauk = 0,
		asttb,
		bmpvg,
		bnpmz,
		cfsoj,
		drmds,
		dyedg,
		ejqkq,
		ghndz,
		imlhe,
		jicqt,
		mzrdq,
		nzecc,
		pnmlt,
		wkffy,
		wvnli,
		wyyxt,
		zkzhf,
	}
}
