using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// The context of one asynchronous Scp operation: the caller's state object, reported as the
	/// transfer id of its progress events, and the dispatcher its events are raised through.
	/// </summary>
	internal class OperationState
	{
		private readonly object transferId;

		public OperationState(object transferId)
		{
			this.transferId = transferId;
		}

		public object TransferId
		{
			get { return transferId; }
		}

		/// <summary>
		/// The dispatcher captured when the operation started; null when events are raised on the
		/// thread that runs the operation.
		/// </summary>
		public lvbvn Dispatcher { get; set; }

		/// <summary>
		/// Set when the operation is to stop (Sftp's AbortTransfer); checked between its steps.
		/// </summary>
		public bool sclaa { get; set; }
	}
}
