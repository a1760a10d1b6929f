namespace Rebex.Net
{
	/// <summary>
	/// A reaction to a legacy batch transfer problem. Values come by cast from
	/// Rebex.Internal.BatchAction; no member is named by the code.
	/// </summary>
	public enum FtpBatchTransferAction
	{
	}
}
