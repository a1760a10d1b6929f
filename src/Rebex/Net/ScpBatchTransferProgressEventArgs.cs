using System;
namespace Rebex.Net
{
	/// <summary>
	/// Provides information about progress of a batch transfer.
	/// </summary>
	/// <remarks>
	/// <see cref="ScpBatchTransferProgressEventArgs"/> informs the event handler about progress of batch SCP transfer.
	/// Unlike the <see cref="Scp.TransferProgress"/> event that provides individual portions of data transfered,
	/// this event is called when a file transfer is started, finished, etc. You can then process the information
	/// and update your UI accordingly - for example if you transfer a lot of small files, you can show the percentage
	/// of total work finished, or the number of bytes transferred.
	/// </remarks>
	[Serializable]
	public class ScpBatchTransferProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the current transfer state.
		/// </summary>
		public ScpTransferState State { get { return state; } }
		/// <summary>
		/// Fields are written only by the constructor and have no setters, so every handler sees
		/// the same fixed snapshot.
		/// </summary>
		private ScpTransferState state;

		/// <summary>
		/// Gets the current batch transfer operation.
		/// </summary>
		public ScpBatchTransferOperation Operation { get { return operation; } }
		private ScpBatchTransferOperation operation;

		/// <summary>
		/// Gets the UNIX path of the remote file being transferred.
		/// </summary>
		public string RemotePath { get { return remotePath; } }
		private string remotePath;

		/// <summary>
		/// Gets the local Windows path of the file being transferred.
		/// </summary>
		public string LocalPath { get { return localPath; } }
		private string localPath;

		/// <summary>
		/// Gets the length of the current file being transferred. The length is obtained at the moment
		/// of event raising, so it can be read from any event method safely.
		/// </summary>
		public long CurrentFileLength { get { return transferringFileLength; } }
		/// <summary>
		/// Captured when the args object is built, so the value is the one from raise time even if
		/// the file changes afterwards.
		/// </summary>
		private long transferringFileLength;

		/// <summary>
		/// Gets the last write time of the current file being transferred. The time is obtained at the moment
		/// of event raising, so it can be read from any event method safely.
		/// </summary>
		public DateTime CurrentFileModified { get { return transferringTimeModified; } }
		/// <summary>
		/// Captured at construction, the same as the length.
		/// </summary>
		private DateTime transferringTimeModified;

		/// <summary>
		/// Gets the number of files processed so far. This means it does not reflect the number of files
		/// being actually transferred, as some files may be skipped for different reasons (see
		/// <see cref="Scp.BatchTransferOptions"/> for details).
		/// </summary>
		public int FilesProcessed { get { return filesProcessed; } }
		/// <summary>
		/// Skipped files count here but not in filesTransferred. For example, 10 processed with 3
		/// skipped gives 7 transferred.
		/// </summary>
		private int filesProcessed;

		/// <summary>
		/// Gets the number of files transferred so far. This property does not reflect the number of files
		/// already processed, as some files are skipped.
		/// </summary>
		public int FilesTransferred { get { return filesTransferred; } }
		private int filesTransferred;

		/// <summary>
		/// Gets the number of bytes transferred so far.
		/// </summary>
		public long BytesTransferred { get { return bytesTransferred; } }
		private long bytesTransferred;

		/// <summary>
		/// remotePath comes before localPath, the same order as in ScpTransferProgressEventArgs.
		/// </summary>
		internal ScpBatchTransferProgressEventArgs(ScpTransferState state, ScpBatchTransferOperation operation, string remotePath, string localPath, long transferringFileLength, DateTime transferringTimeModified, int filesProcessed, int filesTransferred, long bytesTransferred)
		{
			this.state = state;
			this.operation = operation;
			this.remotePath = remotePath;
			this.localPath = localPath;
			this.transferringFileLength = transferringFileLength;
			this.transferringTimeModified = transferringTimeModified;
			this.filesProcessed = filesProcessed;
			this.filesTransferred = filesTransferred;
			this.bytesTransferred = bytesTransferred;
		}
	}
}
