namespace Rebex.IO
{
	/// <summary>
	/// The kind of batch operation.
	/// </summary>
	public enum TransferAction
	{
		Uploading = 1,
		Downloading,
		Deleting,
		Listing,
	}
}
