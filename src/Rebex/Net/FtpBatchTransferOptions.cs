namespace Rebex.Net
{
	/// <summary>
	/// Options of the legacy GetFiles/PutFiles batch transfers, numbered as
	/// SftpBatchTransferOptions; XCopy includes Recursive.
	/// </summary>
	[System.Flags]
	public enum FtpBatchTransferOptions
	{
		Default = 0,
		Recursive = 1,
		SkipLinks = 2,
		ThrowExceptionOnLinks = 4,
		XCopy = 9,
	}
}
