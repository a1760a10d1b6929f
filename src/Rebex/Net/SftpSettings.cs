using System;
using Rebex.IO;

namespace Rebex.Net
{
	/// <summary>
	/// A set of SFTP settings (as ScpSettings is for SCP).
	/// </summary>
	[Serializable]
	public class SftpSettings : IFtpSettings
	{
		/// <summary>
		/// Gets or sets SSH-2 connection parameters.
		/// </summary>
		public SshParameters SshParameters { get; set; } = new SshParameters();

		/// <summary>
		/// Gets or sets whether events are raised on the thread that runs the operation instead of through the caller's synchronization context.
		/// </summary>
		public bool RaiseEventsFromCurrentThread { get; set; }

		/// <summary>
		/// Gets or sets whether Connect waits for the server's welcome message.
		/// </summary>
		public bool WaitForServerWelcomeMessage { get; set; }

		/// <summary>
		/// Gets or sets whether password authentication is tried before public key authentication.
		/// </summary>
		public bool TryPasswordFirst { get; set; }

		/// <summary>
		/// Gets or sets whether SFTP protocol version 4 is not asked for (version 3 is used).
		/// </summary>
		public bool DisableSftp4 { get; set; }

		/// <summary>
		/// Gets or sets whether only one read or write request is sent at a time.
		/// </summary>
		public bool DisableTransferQueue { get; set; }

		/// <summary>
		/// Gets or sets whether the channel window is 2 MB instead of 128 KB.
		/// </summary>
		public bool UseLargeBuffers { get; set; }

		/// <summary>
		/// Gets or sets whether files are opened in read-write mode for downloads.
		/// </summary>
		public bool UseReadWriteModeForDownloads { get; set; }

		/// <summary>
		/// Gets or sets whether the length of a transferred file is not read for progress percentages.
		/// </summary>
		public bool DisableProgressPercentage { get; set; }

		/// <summary>
		/// Gets or sets whether uploads are written in small blocks.
		/// </summary>
		public bool UseSmallPackets { get; set; }

		/// <summary>
		/// Gets or sets whether an upload at offset zero leaves the rest of an existing remote file.
		/// </summary>
		public bool DisablePutFileZeroOffsetTruncate { get; set; }

		/// <summary>
		/// Gets or sets whether paths are sent as given instead of resolved against the current directory.
		/// </summary>
		public bool DisablePathNormalization { get; set; }

		/// <summary>
		/// Gets or sets whether the client does not resolve paths itself when the server's realpath fails.
		/// </summary>
		public bool DisableRealPathWorkaround { get; set; }

		/// <summary>
		/// Gets or sets whether servers with unusable realpath results are worked around.
		/// </summary>
		public bool EnableBrokenRealPathWorkaround { get; set; }

		/// <summary>
		/// Gets or sets whether servers whose stat fails for existing items are not worked around.
		/// </summary>
		public bool DisableFxpStatWorkaround { get; set; }

		/// <summary>
		/// Gets or sets whether servers that cannot stat directories are worked around; null chooses by the server software.
		/// </summary>
		public bool? EnableBrokenDirectoryStatWorkaround { get; set; }

		/// <summary>
		/// Gets or sets whether uploaded files are flushed to disk on the server (fsync@openssh.com).
		/// </summary>
		public bool EnableFileSync { get; set; }

		/// <summary>
		/// Gets or sets whether checksums of transferred files are logged.
		/// </summary>
		public bool LogChecksums { get; set; }

		/// <summary>
		/// Gets or sets which times of a transferred file are set from its source.
		/// </summary>
		public ItemDateTimes RestoreDateTime { get; set; }

		/// <summary>
		/// Gets or sets whether symlink arguments are sent in reversed order.
		/// </summary>
		public bool RevertSymlinkArguments { get; set; }

		/// <summary>
		/// Gets or sets whether items that a listing reports twice are skipped.
		/// </summary>
		public bool SkipDuplicateItems { get; set; }

		/// <summary>
		/// Gets or sets whether listing items of unknown type are transferred as files.
		/// </summary>
		public bool TreatUnknownItemsAsFiles { get; set; }

		/// <summary>
		/// Gets or sets whether batch transfers check again that an item exists before transferring it.
		/// </summary>
		public bool RecheckItemExistence { get; set; }

		/// <summary>
		/// Gets or sets whether renames replace existing files (posix-rename@openssh.com).
		/// </summary>
		public bool UsePosixRename { get; set; }

		/// <summary>
		/// Gets or sets the size of one write request in bytes.
		/// </summary>
		public int UploadBufferSize { get; set; } = 28 * 1024;

		/// <summary>
		/// Gets or sets the size of one read request in bytes.
		/// </summary>
		public int DownloadBufferSize { get; set; } = 28 * 1024;

		/// <summary>
		/// Gets or sets the number of write requests sent ahead of their replies.
		/// </summary>
		public int UploadQueueLength { get; set; } = 16;

		/// <summary>
		/// Gets or sets the number of read requests sent ahead of their replies.
		/// </summary>
		public int DownloadQueueLength { get; set; } = 16;

		/// <summary>
		/// Gets or sets a command run on the server instead of the "sftp" subsystem.
		/// </summary>
		public string CustomCommand { get; set; }

		/// <summary>
		/// Gets or sets how batch moves treat folders.
		/// </summary>
		public MoveMode MultiFileMoveMode { get; set; } = MoveMode.All;

		/// <summary>
		/// Gets or sets how batch transfers treat links.
		/// </summary>
		public LinkProcessingMode MultiFileLinkMode { get; set; } = LinkProcessingMode.FollowLinks;

		/// <summary>
		/// Gets or sets the precision of date comparisons in batch transfers.
		/// </summary>
		public TimeComparisonGranularity TimeComparisonGranularity { get; set; } = TimeComparisonGranularity.Seconds;

		/// <summary>
		/// Gets or sets the checksum algorithm asked for when batch transfers compare files.
		/// </summary>
		public ChecksumAlgorithm PreferredChecksumAlgorithm { get; set; } = ChecksumAlgorithm.None;

		/// <summary>
		/// The number of times this object was assigned to Sftp.Settings; the deprecated
		/// Sftp.Options setter refuses once it is above 1.
		/// </summary>
		internal int jllrj;

		/// <summary>
		/// When set, paths are used exactly as given, with no resolution at all.
		/// </summary>
		internal bool qtttw;

		/// <summary>
		/// Creates a copy of this object.
		/// </summary>
		public SftpSettings Clone()
		{
			return (SftpSettings)MemberwiseClone();
		}

		/// <summary>
		/// The SSH session options these settings ask for.
		/// </summary>
		internal SshOptions dnpyv()
		{
			SshOptions options = 0;
			if (WaitForServerWelcomeMessage) options |= SshOptions.WaitForServerWelcomeMessage;
			if (TryPasswordFirst) options |= SshOptions.TryPasswordFirst;
			return options;
		}

		/// <summary>
		/// These settings as the deprecated SftpOptions flags.
		/// </summary>
		internal SftpOptions keznr()
		{
			SftpOptions options = SftpOptions.None;
			if (DisableSftp4) options |= SftpOptions.DisableSftp4;
			if (DisableTransferQueue) options |= SftpOptions.DisableTransferQueue;
			if (UseLargeBuffers) options |= SftpOptions.UseLargeBuffers;
			if (UseReadWriteModeForDownloads) options |= SftpOptions.UseReadWriteModeForDownloads;
			if (DisableProgressPercentage) options |= SftpOptions.DisableProgressPercentage;
			if (UseSmallPackets) options |= SftpOptions.UseSmallPackets;
			if (WaitForServerWelcomeMessage) options |= SftpOptions.WaitForServerWelcomeMessage;
			return options;
		}

		/// <summary>
		/// Sets these settings from the deprecated SftpOptions flags.
		/// </summary>
		internal void qbzes(SftpOptions options)
		{
			DisableSftp4 = (options & SftpOptions.DisableSftp4) != 0;
			DisableTransferQueue = (options & SftpOptions.DisableTransferQueue) != 0;
			UseLargeBuffers = (options & SftpOptions.UseLargeBuffers) != 0;
			UseReadWriteModeForDownloads = (options & SftpOptions.UseReadWriteModeForDownloads) != 0;
			DisableProgressPercentage = (options & SftpOptions.DisableProgressPercentage) != 0;
			UseSmallPackets = (options & SftpOptions.UseSmallPackets) != 0;
			WaitForServerWelcomeMessage = (options & SftpOptions.WaitForServerWelcomeMessage) != 0;
		}
	}
}
