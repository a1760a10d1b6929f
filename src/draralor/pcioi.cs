namespace draralor
{
	/// <summary>
	/// Server support of SIZE or MDTM: dxqds not probed yet, itygr unsupported, bhoqv files only,
	/// phviy files and directories.
	/// </summary>
	internal enum pcioi
	{
		dxqds,
		itygr,
		bhoqv,
		phviy,
	}
}
