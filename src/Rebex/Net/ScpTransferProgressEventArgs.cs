using System;
namespace Rebex.Net
{
	/// <summary>
	/// Provides data for the <see cref="Scp.TransferProgress"/> event.
	/// </summary>
	[Serializable]
	public class ScpTransferProgressEventArgs : EventArgs
	{
		private readonly object id;
		private readonly ScpTransferState state;
		private readonly bool finished;
		private readonly long bytesTransferred;
		/// <summary>
		/// Stored as int while the property returns long. The widening is implicit, so per-event
		/// amounts stay within int range.
		/// </summary>
		private readonly int bytesSinceLastEvent;
		private readonly string localPath;
		private readonly string remotePath;

		/// <summary>
		/// Gets the ID of the corresponding asynchronous operation.
		/// </summary>
		public object Id
		{
			get { return id; }
		}

		/// <summary>
		/// Gets the current transfer state.
		/// </summary>
		public ScpTransferState State
		{
			get { return state; }
		}

		/// <summary>
		/// Gets a value indicating whether the transfer is finished.
		/// </summary>
		public bool Finished
		{
			get { return finished; }
		}

		/// <summary>
		/// Gets the total number of bytes sent/retrieved. This is the number of bytes transferred
		/// since the beginning of the transfer.
		/// </summary>
		public long BytesTransferred
		{
			get { return bytesTransferred; }
		}

		/// <summary>
		/// Gets the number of bytes sent/transferred since the last event of this type. Size of individual
		/// block transfers can vary from iteration to iteration.
		/// </summary>
		public long BytesSinceLastEvent
		{
			get { return bytesSinceLastEvent; }
		}

		/// <summary>
		/// Gets local path of the file.
		/// </summary>
		/// <value>The local path.</value>
		public string LocalPath
		{
			get { return localPath; }
		}

		/// <summary>
		/// Gets remote path of the file.
		/// </summary>
		/// <value>The remote path.</value>
		public string RemotePath
		{
			get { return remotePath; }
		}

		/// <summary>
		/// Takes remotePath before localPath, the reverse of the field order, so positional callers
		/// must keep this order. Every field is readonly, so the args never change after
		/// construction.
		/// </summary>
		internal ScpTransferProgressEventArgs(object id, ScpTransferState state, string remotePath, string localPath, bool finished, long bytesTransferred,
			int bytesSinceLastEvent)
		{
			this.id = id;
			this.state = state;
			this.localPath = localPath;
			this.remotePath = remotePath;
			this.finished = finished;
			this.bytesTransferred = bytesTransferred;
			this.bytesSinceLastEvent = bytesSinceLastEvent;
		}
	}
}
