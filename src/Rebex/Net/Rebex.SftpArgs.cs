using System;
using Rebex.IO;

#if NET20
#else
using System.Linq;
#endif

namespace Rebex.Net
{
    /// <summary>
    ///  Provides data for the <see cref="Sftp.ResponseRead"/> event.
    /// </summary>
    [Serializable]
    public class SftpResponseReadEventArgs : EventArgs
    {
        string message;

        /// <summary>
        /// Gets the response read by the client.
        /// </summary>
        public string Response { get { return message; } }

        /// <summary>
        /// Initializes a new instance of SftpResponseReadEventArgs.
        /// </summary>
        /// <param name="response">The response read by the client.</param>
        public SftpResponseReadEventArgs(string response)
        {
            message = response;
        }
    }

    /// <summary>
    ///  Provides data for the <see cref="Sftp.CommandSent"/> event.
    /// </summary>
    [Serializable]
    public class SftpCommandSentEventArgs : EventArgs
    {
        string command;

        /// <summary>
        /// Gets the command sent by the client.
        /// </summary>
        public string Command { get { return command; } }

        /// <summary>
        /// Initializes a new instance of SftpCommandSentEventArgs.
        /// </summary>
        /// <param name="command">The command sent by the client.</param>
        public SftpCommandSentEventArgs(string command)
        {
            this.command = command;
        }
    }

    /// <summary>
    /// Provides data for the <see cref="Sftp.StateChanged"/> event.
    /// </summary>
    [Serializable]
    public class SftpStateChangedEventArgs : EventArgs
    {
        SftpState oldState;
        SftpState newState;

        /// <summary>
        /// Gets the old state value.
        /// </summary>
        public SftpState OldState { get { return oldState; } }

        /// <summary>
        /// Gets the new state value.
        /// </summary>
        public SftpState NewState { get { return newState; } }

        /// <summary>
        /// Initializes the new instance of the <see cref="SftpStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="oldState">Old state.</param>
        /// <param name="newState">New state.</param>
        public SftpStateChangedEventArgs(SftpState oldState, SftpState newState)
        {
            this.oldState = oldState;
            this.newState = newState;
        }
    }

    /// <summary>
    /// Provides data for the <see cref="Sftp.TransferProgress"/> event.
    /// </summary>
    [Serializable]
    public class SftpTransferProgressEventArgs : EventArgs
    {
        object id;
        SftpTransferState state;
        bool finished;
        long bytesTransferred;
        int bytesSinceLastEvent;
        long bytesPerSecond;
        string localPath;
        string remotePath;
        long bytesTotal;

        /// <summary>
        /// Gets the ID uniquely identifying this transfer. It is useful when more than one transfer (e.g. a transfer and a directory listing) are running concurrently.
        /// </summary>
        public object Id { get { return id; } }

        /// <summary>
        /// Gets the state of the transfer, can be <c>SftpTransferState.Uploading</c> or <c>SftpTransferState.Downloading</c>.
        /// </summary>
        public SftpTransferState State { get { return state; } }

        /// <summary>
        /// Gets a value indicating whether the transfer is finished.
        /// </summary>
        public bool Finished { get { return finished; } }

        /// <summary>
        /// Gets the current count of transferred bytes.
        /// </summary>
        public long BytesTransferred { get { return bytesTransferred; } }

        /// <summary>
        /// Gets the number of transferred bytes since the last <see cref="Sftp.TransferProgress"/> event. 
        /// </summary>
        public long BytesSinceLastEvent { get { return bytesSinceLastEvent; } }

        /// <summary>
        /// Gets the number of bytes transferred per second. 
        /// </summary>
        public long BytesPerSecond { get { return bytesPerSecond; } }

        /// <summary>
        /// Gets the total number of bytes to be transferred. Only meaningful for single file transfers. Set to -1 for directory listing.
        /// </summary>
        public long BytesTotal { get { return bytesTotal; } }

        /// <summary>
        /// Gets the transfer progress in percents. Returns 0 if <see cref="BytesTotal"/> is less than 0 (directory listing).
        /// </summary>
        public double ProgressPercentage
        {
            get
            {
                if (bytesTotal < 0) return 0;
                if (bytesTransferred >= bytesTotal) return 100;

                double p = (100.0 * bytesTransferred) / bytesTotal;
                p = Math.Min(100, p);
                p = Math.Max(0, p);
                return p;
            }
        }

        /// <summary>
        /// Gets the path of the file on the local system.
        /// </summary>
        public string LocalPath { get { return localPath; } }

        /// <summary>
        /// Gets the path of the file on the remote server.
        /// </summary>
        public string RemotePath { get { return remotePath; } }

        /// <summary>
        /// Initializes a new instance of <see cref="SftpTransferProgressEventArgs"/> with the specified parameters.
        /// </summary>
        /// <param name="id">ID of the transfer.</param>
        /// <param name="state">Transfer state.</param>
        /// <param name="remotePath">Remote path.</param>
        /// <param name="localPath">Local path.</param>
        /// <param name="bytesTotal">Total file length.</param>
        /// <param name="finished">Value indicating if the transfer is finished.</param>
        /// <param name="bytesTransferred">Total bytes transferred.</param>
        /// <param name="bytesSinceLastEvent">Bytes transferred in last sample.</param>
        /// <param name="bytesPerSecond">Transfer speed.</param>
        internal SftpTransferProgressEventArgs(object id, SftpTransferState state, string remotePath, string localPath,
            long bytesTotal, bool finished, long bytesTransferred, int bytesSinceLastEvent, long bytesPerSecond)
        {
            this.id = id;
            this.state = state;
            this.finished = finished;
            this.bytesTransferred = bytesTransferred;
            this.bytesSinceLastEvent = bytesSinceLastEvent;
            this.bytesPerSecond = bytesPerSecond;
            this.localPath = localPath;
            this.remotePath = remotePath;
            this.bytesTotal = bytesTotal;
        }
    }

    /// <summary>
    /// Provides data for the <see cref="Sftp.ListItemReceived"/> event.
    /// </summary>
    [Serializable]
    public class SftpListItemReceivedEventArgs : ListItemReceivedEventArgs
    {
        /// <summary>
        /// Gets the item parsed by the current grammar. The type of the value is
        /// always <see cref="SftpItem"/>.
        /// The exact type is determined by the parser that parsed the item.
        /// </summary>
        public new SftpItem Item { get { return (SftpItem)base.Item; } }

        internal bool uvlts { get { return Ignored; } }
        internal bool ddmfk { get { return Aborted; } }

        /// <summary>
        /// Initializes a new instance of <see cref="SftpListItemReceivedEventArgs"/>.
        /// </summary>
        /// <param name="rawLine">Raw line.</param>
        /// <param name="item">Parsed item.</param>
        public SftpListItemReceivedEventArgs(string rawLine, SftpItem item) : base(rawLine, item) { }

        internal SftpListItemReceivedEventArgs(string rawLine, SftpItem item, object userState) : base(rawLine, item, userState) { }
    }

    /// <summary>
    /// Provides data for <see cref="Sftp.BatchTransferProblemDetected"/> event.
    /// </summary>
    [Serializable]
    public class SftpBatchTransferProblemDetectedEventArgs : EventArgs
    {
        draralor.ykhma args;

        /// <summary>
        /// Gets the state of the transfer (<see cref="SftpTransferState.Uploading"/> or <see cref="SftpTransferState.Downloading"/>).
        /// </summary>
        public SftpTransferState State
        {
            get
            {
                switch (args.axkpt)
                {
                    case TransferAction.Uploading:
                        return SftpTransferState.Uploading;

                    case TransferAction.Downloading:
                        return SftpTransferState.Downloading;

                    default:
                        return SftpTransferState.None;
                }
            }
        }

        /// <summary>
        /// Gets the exception object.
        /// </summary>
        public SftpBatchTransferException Exception { get { return new SftpBatchTransferException((SftpException)args.bupra); } }

        /// <summary>
        /// Gets the path of the file on the remote server.
        /// </summary>
        public string RemotePath { get { return args.ulnnr; } }

        /// <summary>
        /// Returns the length of the file on the remote server (if the <see cref="RemotePath"/> references a file).
        /// Returns -1 otherwise.
        /// </summary>
        public long RemoteFileLength { get { return args.lcjar != null ? args.lcjar.Length : -1; } }

        /// <summary>
        /// Returns the date and time the file on the remote server was last modified (if the <see cref="RemotePath"/> references a file).
        /// Returns MinValue otherwise.
        /// </summary>
        public DateTime RemoteFileModified
        {
            get
            {
                if (args.lcjar != null)
                {
                    var lastWriteTime = args.lcjar.LastWriteTime;
                    if (lastWriteTime != null)
                    {
                        return lastWriteTime.Value;
                    }
                }

                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets the path of the file on the local system.
        /// </summary>
        public string LocalPath { get { return args.swevr; } }

        /// <summary>
        /// Returns the length of the file on the local system.
        /// </summary>
        public long LocalFileLength { get { return args.kzbmh != null ? args.kzbmh.Length : -1; } }

        /// <summary>
        /// Returns the date and time the file on the local system was last modified.
        /// </summary>
        public DateTime LocalFileModified
        {
            get
            {
                if (args.kzbmh != null)
                {
                    var lastWriteTime = args.kzbmh.LastWriteTime;
                    if (lastWriteTime != null)
                    {
                        return lastWriteTime.Value;
                    }
                }

                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets the type of problem that occured during transfer.
        /// </summary>
        public SftpBatchTransferProblemType ProblemType { get { return (SftpBatchTransferProblemType)this.Exception.ProblemType; } }

        /// <summary>
        /// Gets the bit field with possible actions (see <see cref="SftpBatchTransferAction"/>).
        /// </summary>
        public SftpBatchTransferAction PossibleActions { get { return (SftpBatchTransferAction)((int)args.uvixe & ~256); } }

        /// <summary>
        /// Gets or sets the selected action (see <see cref="SftpBatchTransferAction"/>).
        /// </summary>
        public SftpBatchTransferAction Action
        {
            get { return (SftpBatchTransferAction)args.btckf; }
            set
            {
                args.ppbdh((draralor.dwyhi)value, value.ToString());
                args.btckf = (draralor.dwyhi)value;
            }
        }

        /// <summary>
        /// Gets and sets the path that will be used instead of the original name if the <see cref="Action"/>
        /// is <see cref="SftpBatchTransferAction.UploadRename"/> or <see cref="SftpBatchTransferAction.DownloadRename"/>
        /// and is relative or absolute with respect to the destination directory.
        /// </summary>
        public string NewName
        {
            get { return args.pjwyh; }
            set
            {
                args.wngro(value);
                args.pjwyh = value;
            }
        }

        internal SftpBatchTransferProblemDetectedEventArgs(draralor.ykhma args)
        {
            this.args = args;
        }

        /// <summary>
        /// Gets a value indicating whether the specified action is possible.
        /// </summary>
        /// <param name="action">Transfer action.</param>
        /// <returns>Returns <b>True</b> if the action is possible; otherwise returns <b>False</b>.</returns>
        public bool IsActionPossible(SftpBatchTransferAction action)
        {
            return args.udddx((draralor.dwyhi)action);
        }
    }

    /// <summary>
    /// Provides data for <see cref="Sftp.BatchTransferProgress"/>.
    /// </summary>
    [Serializable]
    public class SftpBatchTransferProgressEventArgs : EventArgs
    {
        TransferProgressChangedEventArgs args;
        SftpBatchTransferOperation step;

        /// <summary>
        /// Gets the state of the transfer (<see cref="SftpTransferState.Uploading"/> or <see cref="SftpTransferState.Downloading"/>).
        /// </summary>
        public SftpTransferState State
        {
            get
            {
                switch (args.Action)
                {
                    case TransferAction.Uploading:
                        return SftpTransferState.Uploading;

                    case TransferAction.Downloading:
                        return SftpTransferState.Downloading;

                    default:
                        return SftpTransferState.None;
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="SftpBatchTransferOperation"/>.
        /// </summary>
        public SftpBatchTransferOperation Operation { get { return step; } }

        /// <summary>
        /// Gets the path of the file on the remote server.
        /// </summary>
        public string RemotePath { get { return args.Action == TransferAction.Uploading ? args.TargetPath : args.SourceItem.Path; } }

        /// <summary>
        /// Gets the path of the file on the local system.
        /// </summary>
        public string LocalPath { get { return args.Action == TransferAction.Uploading ? args.SourceItem.Path : args.TargetPath; } }

        /// <summary>
        /// Returns the length of the file on the remote server/local system.
        /// Returns -1 when the item is not a file.
        /// </summary>
        public long CurrentFileLength { get { return args.SourceItem.IsFile ? args.SourceItem.Length : -1; } }

        /// <summary>
        /// Returns the date and time the file on the remote server/local system was last modified.
        /// </summary>
        public DateTime CurrentFileModified
        {
            get
            {
                var lastWriteTime = args.SourceItem.LastWriteTime;
                return lastWriteTime != null ? lastWriteTime.Value : DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets the total number of files and directories.
        /// </summary>
        public int FilesTotal { get { return args.FilesTotal; } }

        /// <summary>
        /// Gets the number of processed files and directories.
        /// </summary>
        public int FilesProcessed { get { return args.FilesProcessed; } }

        /// <summary>
        /// Gets the number of transferred files.
        /// </summary>
        public int FilesTransferred { get { return args.FilesTransferred; } }
        
        /// <summary>
        /// Gets the total count of processed bytes.
        /// </summary>
        public long BytesTotal { get { return args.BytesTotal; } }

        /// <summary>
        /// Gets the transfer progress percentage based on the total count/size of processed directories/files.
        /// </summary>
        public int ProcessedPercentage
        {
            get { return draralor.vphmh.tckxu(args.Action, (draralor.jabzs)step, args.ProgressPercentage); }
        }

        internal SftpBatchTransferProgressEventArgs(SftpBatchTransferOperation step, TransferProgressChangedEventArgs args)
        {
            this.args = args;
            this.step = step;
        }
    }

    /// <summary>
    /// Provides data for <see cref="BatchTransfer.ProblemDetected"/>.
    /// </summary>
    [Serializable]
    public class SftpProblemDetectedEventArgs : ProblemDetectedEventArgs
    {
        internal SftpProblemDetectedEventArgs(object info) : base(info) { }
    }

    /// <summary>
    /// Provides data for <see cref="BatchTransfer.TraversingDirectory"/>.
    /// </summary>
    [Serializable]
    public class SftpTraversingEventArgs : TraversingEventArgs
    {
        internal SftpTraversingEventArgs(object info) : base(info) { }

        internal SftpTraversingEventArgs(TraversingState state, draralor.iifoc batchInfo)
            : base(draralor.vphmh.cdubl(state, batchInfo))
        {
        }
    }

    /// <summary>
    /// Provides data for <see cref="BatchTransfer.TransferProgress"/>.
    /// </summary>
    [Serializable]
    public class SftpTransferProgressChangedEventArgs : TransferProgressChangedEventArgs
    {
        internal SftpTransferProgressChangedEventArgs(object info) : base(info) { }

        internal SftpTransferProgressChangedEventArgs(TransferProgressState state, draralor.iifoc batchInfo, long bytesProcessed, int bytesSinceLastEvent)
            : base(draralor.vphmh.qxmjm(state, batchInfo, bytesProcessed, bytesSinceLastEvent))
        {
        }
    }

    /// <summary>
    /// Provides data for <see cref="BatchTransfer.DeleteProgress"/>.
    /// </summary>
    [Serializable]
    public class SftpDeleteProgressChangedEventArgs : DeleteProgressChangedEventArgs
    {
        internal SftpDeleteProgressChangedEventArgs(object info) : base(info) { }

        internal SftpDeleteProgressChangedEventArgs(DeleteProgressState state, draralor.iifoc batchInfo) : base(draralor.vphmh.rardt(state, batchInfo))
        {
        }
    }
}
