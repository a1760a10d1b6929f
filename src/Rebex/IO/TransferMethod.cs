namespace Rebex.IO
{
	/// <summary>
	/// How a batch transfer treats the source: Copy keeps it, Move deletes it once transferred.
	/// </summary>
	public enum TransferMethod
	{
		Copy,
		Move,
	}
}
