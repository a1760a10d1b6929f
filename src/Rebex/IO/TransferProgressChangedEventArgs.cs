using System;
using draralor;

namespace Rebex.IO
{
	/// <summary>
	/// Provides data for the progress event of a transfer.
	/// </summary>
	[Serializable]
	public class TransferProgressChangedEventArgs : EventArgs
	{
		[NonSerialized]
		private readonly vphmh.Snapshot info;

		internal TransferProgressChangedEventArgs(object info)
		{
			this.info = (vphmh.Snapshot)info;
		}

		/// <summary>Gets the step of the transfer.</summary>
		public TransferProgressState TransferState
		{
			get { return (TransferProgressState)info.State; }
		}

		/// <summary>Gets the kind of operation.</summary>
		public TransferAction Action
		{
			get { return info.Batch.yprtt; }
		}

		/// <summary>Gets the item being transferred.</summary>
		public FileSystemItem SourceItem
		{
			get { return info.Batch.Item; }
		}

		/// <summary>Gets the path the item is transferred to.</summary>
		public string TargetPath
		{
			get { return info.Batch.TargetPath; }
		}

		/// <summary>Gets the number of bytes of the current file transferred so far.</summary>
		public long BytesTransferred
		{
			get { return info.BytesTransferred; }
		}

		/// <summary>Gets the number of bytes transferred since the previous event.</summary>
		public int BytesSinceLastEvent
		{
			get { return info.BytesSinceLastEvent; }
		}

		/// <summary>Gets the total number of bytes to transfer.</summary>
		public long BytesTotal
		{
			get { return info.Batch.hkyty; }
		}

		/// <summary>Gets the number of files to process.</summary>
		public int FilesTotal
		{
			get { return info.Batch.xeidv; }
		}

		/// <summary>Gets the number of files processed (transferred or skipped).</summary>
		public int FilesProcessed
		{
			get { return info.Batch.ItemsProcessed; }
		}

		/// <summary>Gets the number of files transferred.</summary>
		public int FilesTransferred
		{
			get { return info.Batch.ItemsProcessed - info.Batch.ItemsSkipped; }
		}

		/// <summary>Gets the share of all bytes processed, in percent.</summary>
		public int ProgressPercentage
		{
			get { return info.Batch.hkyty <= 0 ? 0 : (int)(info.Batch.dsixz * 100 / info.Batch.hkyty); }
		}
	}
}
