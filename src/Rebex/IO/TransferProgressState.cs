namespace Rebex.IO
{
	/// <summary>
	/// The step a batch transfer reports progress for.
	/// </summary>
	public enum TransferProgressState
	{
		None,
		FileTransferring,
		DataBlockProcessed,
		FileTransferred,
		DirectoryProcessing,
		TransferCompleted,
	}
}
