namespace Rebex.IO
{
	/// <summary>
	/// The kind of problem a batch operation met; None when there is none.
	/// </summary>
	public enum TransferProblemType
	{
		None,
		OperationCanceled,
		FileExists,
		OperationFailure,
	}
}
