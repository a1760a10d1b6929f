namespace Rebex.Net
{
	/// <summary>
	/// A step of a legacy batch transfer. The batch engine casts its steps (jabzs) to it, so the
	/// values are those of SftpBatchTransferOperation.
	/// </summary>
	public enum FtpBatchTransferOperation
	{
		HierarchyRetrievalStarted = 1,
		HierarchyRetrieved = 2,
		HierarchyRetrievalFailed = 3,
		DirectoryRetrievalStarted = 16,
		DirectoryRetrieved = 17,
		DirectoryRetrievalFailed = 19,
	}
}
