namespace Rebex.IO
{
	/// <summary>
	/// The step a batch delete reports progress for.
	/// </summary>
	public enum DeleteProgressState
	{
		FileDeleting = 1,
		FileDeleted,
		DirectoryProcessing,
		DirectoryDeleted,
		DeleteCompleted,
	}
}
