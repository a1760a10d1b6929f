namespace Rebex.Net
{
	/// <summary>
	/// A step of a legacy batch transfer.
	/// </summary>
	public enum FtpBatchTransferOperation
	{
		HierarchyRetrievalStarted,
		HierarchyRetrieved,
		HierarchyRetrievalFailed,
		DirectoryRetrievalStarted,
		DirectoryRetrieved,
		DirectoryRetrievalFailed,
	}
}
