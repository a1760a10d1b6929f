namespace Rebex.Net
{
	/// <summary>
	/// The command a directory listing comes from: LIST, NLST or MLSD.
	/// </summary>
	public enum FtpListingType
	{
		List,
		NameList,
		MachineProcessingList,
	}
}
