namespace Rebex.Net
{
	/// <summary>
	/// Options of the legacy GetFiles/PutFiles batch transfers.
	/// </summary>
	[System.Flags]
	public enum FtpBatchTransferOptions
	{
		Default = 0,
		Recursive = 0x1,
		XCopy = 0x2,
		SkipLinks = 0x4,
		ThrowExceptionOnLinks = 0x8,
	}
}
