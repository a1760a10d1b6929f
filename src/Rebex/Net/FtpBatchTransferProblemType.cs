namespace Rebex.Net
{
	/// <summary>
	/// The problem of a legacy batch transfer. Values come by cast from
	/// Rebex.IO.TransferProblemType; no member is named by the code.
	/// </summary>
	public enum FtpBatchTransferProblemType
	{
	}
}
