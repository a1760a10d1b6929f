namespace Rebex.Net
{
	/// <summary>
	/// The direction of the current transfer.
	/// </summary>
	public enum FtpTransferState
	{
		None,
		Downloading,
		Uploading,
	}
}
