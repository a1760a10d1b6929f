using System;



namespace Rebex.Net
{
	#region Low-level FTP events arguments

	/// <summary>
	/// Provides data for the <see cref="Ftp.ResponseRead"/> event.
	/// </summary>
	/// <remarks>
	/// <para id="remarksShortLivingInstance">
	/// These objects are created only as arguments of event invocation
	/// and are valid only during such invocation. If their state should
	/// be preserved for future use, they should either be used to create
	/// a new instance of some object that would perserve the information
	/// they represent, or their <see cref="System.ICloneable.Clone"/>
	/// method must be used. The same applies also for member objects,
	/// that are directly accessible as members of these event argument
	/// objects.
	/// </para>
	/// </remarks>
	/// <threadsafety static="true" instance="false"/>
	[Serializable]
    public class FtpResponseReadEventArgs : EventArgs
	{
		private string _response;

        /// <summary>
        /// A string representing received response from FTP server.
        /// </summary>
        /// <remarks>
        /// The received response includes all protocol information sent by the FTP server.
        /// It is the raw data read from the command channel. The returned string is parsed
        /// output of this response.
        /// </remarks>
        public string Response
		{
			get { return _response; }
        }

		/// <summary>
		/// Initializes a newly created FtpResponseReadEventArgs object with the specified response.
        /// </summary>
        /// <param name="response">Response to associate with this object.</param>
        public FtpResponseReadEventArgs( string response )
        {
			_response = response;
		}
    }

    /// <summary>
    /// Provides data for the <see cref="Ftp.CommandSent"/> event.
    /// </summary>
    /// <remarks>
    /// <para id="remarksShortLivingInstance"/>
    /// </remarks>
    /// <threadsafety static="true" instance="false"/>
    [Serializable]
    public class FtpCommandSentEventArgs : EventArgs
    {
        private string _command;

        /// <summary>
        /// Command that was sent to FTP server.
        /// </summary>
        /// <remarks>
        /// The command includes all protocol information sent by the FTP client.
        /// It is the raw data written to the command channel.
        /// </remarks>
        public string Command
        {
            get { return _command; }
        }

        /// <summary>
        /// Initializes a newly created FtpCommandSentEventArgs object with the specified command.
        /// </summary>
        /// <param name="command">Command to associate with this object.</param>
        public FtpCommandSentEventArgs( string command )
        {
            _command = command;
        }
    }


    /// <summary>
    /// Provides data for the <see cref="Ftp.StateChanged"/> event.
    /// </summary>
    /// <remarks>
    /// <para id="remarksShortLivingInstance"/>
    /// </remarks>
    /// <threadsafety static="true" instance="false"/>
    [Serializable]
    public class FtpStateChangedEventArgs : EventArgs
    {
        private FtpState _oldState;
        private FtpState _newState;

        /// <summary>
        /// Old state of the <see cref="Ftp"/> class.
        /// </summary>
        public FtpState OldState
        {
            get { return _oldState; }
        }

        /// <summary>
        /// New state of the <see cref="Ftp"/> class.
        /// </summary>
        public FtpState NewState
        {
            get { return _newState; }
        }
        /// <summary>
        /// Initializes a newly created FtpStateChangedEventArgs object with the specified old and new state.
        /// </summary>
        /// <param name="oldState">Old state to associate with this object.</param>
        /// <param name="newState">New state to associate with this object.</param>
        public FtpStateChangedEventArgs( FtpState oldState, FtpState newState )
        {
            _oldState = oldState;
            _newState = newState;
        }
    }

    /// <summary>
	/// Provides data for the <see cref="Ftp.TransferProgress"/> event.
	/// </summary>
	/// <remarks>
	/// <para id="remarksShortLivingInstance"/>
	/// </remarks>
	/// <threadsafety static="true" instance="false"/>
	[Serializable]
	public class FtpTransferProgressEventArgs : EventArgs
	{
		private FtpTransferState _state;
		private bool _finished;
		private long _bytesTransferred;
		/// <summary>
		/// Stored as int but exposed as long by BytesSinceLastEvent. Callers passing larger chunks
		/// must fit in int range.
		/// </summary>
		private int _bytesSinceLastEvent;
		private long _bytesPerSecond;
		private long _bytesTotal;
		private string _remotePath;
		private string _localPath;

		/// <summary>
		/// Current state of the transfer.
		/// </summary>
		public FtpTransferState State
		{
			get { return _state; }
		}

		/// <summary>
		/// Whether the transfer has finished.
		/// </summary>
		/// <remarks>
		/// If 'true', the other properties reflect the final state of the transfer
		/// (how many bytes were transferred, what is the speed). If 'false', the properties
		/// reflect progress during the transfer.
		/// </remarks>
		public bool Finished
		{
			get { return _finished; }
		}

		/// <summary>
		/// Current number of transferred bytes.
		/// </summary>
        [System.Obsolete("The BytesTransfered property has been deprecated and will be removed. Use BytesTransferred property instead.", true)]
        [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
        [System.ComponentModel.Browsable( false )]
        public long BytesTransfered
        {
            // Marked obsolete with error = true, so any source that uses it fails to compile. It
            // still returns the same field as BytesTransferred.
            get { return _bytesTransferred; }
        }

        /// <summary>
        /// Current number of transferred bytes.
        /// </summary>
        public long BytesTransferred
		{
			get { return _bytesTransferred; }
		}

		/// <summary>
		/// Number of bytes that were transferred since the last
		/// <see cref="Ftp.TransferProgress"/> event was fired.
		/// </summary>
		public long BytesSinceLastEvent
		{
			get { return _bytesSinceLastEvent; }
		}

		/// <summary>
		/// Current transfer rate in terms of bytes per second.
		/// </summary>
		public long BytesPerSecond
		{
			get { return _bytesPerSecond; }
		}

		/// <summary>
		/// Total number of bytes to be transferred.
		/// </summary>
		public long BytesTotal
		{
			get { return _bytesTotal; }
		}

		/// <summary>
		/// Percentage of file transferred. This value is calculated from
		/// <see cref="BytesTransferred"/> and <see cref="BytesTotal"/> properties.
		/// </summary>
		public double ProgressPercentage
		{
			get
			{
				// unknown total size
				if ( _bytesTotal < 0 )
					return 0d;

				// 100% transfer
				if ( _bytesTransferred >= _bytesTotal )
					return 100d;

				// Reached only with a known total and fewer bytes sent than the total. For
				// example, 250 of 1000 bytes gives 25.0.
				double percentage = (100d * _bytesTransferred) / _bytesTotal;
				// Keeps the result within 0 to 100. A negative byte count would otherwise give a
				// negative percentage, and with a total of 0 it would give negative infinity. Max
				// turns both into 0.
				percentage = Math.Min( 100d, percentage );
				percentage = Math.Max( 0d, percentage );
				return percentage;
			}
		}

		/// <summary>
		/// The local file name.
		/// </summary>
		public string LocalPath
		{
			get { return _localPath; }
		}

		/// <summary>
		/// The remote path.
		/// </summary>
		public string RemotePath
		{
			get { return _remotePath; }
		}

		/// <summary>
		/// Initializes a new instance of the FtpTransferProgressEventArgs class.
		/// </summary>
		/// <param name="state">Current transfer state.</param>
		/// <param name="bytesTransferred">Current number of transferred bytes.</param>
		public FtpTransferProgressEventArgs( FtpTransferState state, long bytesTransferred ) :
			this( state, false, null, null, -1, bytesTransferred, 0, 0 )
		{
		}

		/// <summary>
		/// Initializes a new instance of the FtpTransferProgressEventArgs class.
		/// </summary>
		/// <param name="state">Current transfer state.</param>
		/// <param name="bytesTransferred">Current number of transferred bytes.</param>
		/// <param name="bytesSinceLastEvent">Number of bytes that were transferred since the last event was fired.</param>
		public FtpTransferProgressEventArgs( FtpTransferState state, long bytesTransferred, int bytesSinceLastEvent ) :
			this( state, false, null, null, -1, bytesTransferred, bytesSinceLastEvent, 0 )
		{
		}

		/// <summary>
		/// Initializes a new instance of the FtpTransferProgressEventArgs class.
		/// </summary>
		internal FtpTransferProgressEventArgs( FtpTransferState state, bool finished, string remotePath, string localPath, long bytesTotal, long bytesTransferred, int bytesSinceLastEvent, long bytesPerSecond )
		{
			// The public constructors pass finished = false, null paths, a total of -1 (unknown)
			// and a speed of 0. ProgressPercentage then reports 0 for them.
			_state = state;
			_finished = finished;

			// With state None, the byte counters are forced to 0 whatever was passed in.
			// _bytesPerSecond is not assigned in this branch, so it keeps its default of 0. The
			// total and the paths are still stored.
			if ( _state != FtpTransferState.None )
			{
				_bytesTransferred = bytesTransferred;
				_bytesSinceLastEvent = bytesSinceLastEvent;
				_bytesPerSecond = bytesPerSecond;
			}
			else
			{
				_bytesTransferred = 0;
				_bytesSinceLastEvent = 0;
			}

			_remotePath = remotePath;
			_localPath = localPath;
			// A negative total means the size is unknown. ProgressPercentage returns 0 in that
			// case.
			_bytesTotal = bytesTotal;
		}
	}

	#endregion Low-level FTP events arguments



	#region Higher-level FTP events arguments

    /// <summary>
    /// Provides data for <see cref="Ftp.ListItemReceived"/> event.
    /// </summary>
    /// <remarks>
    /// These objects are created only as arguments of event invocation
    /// and are valid only during such invocation. If their state should
    /// be preserved for future use, they should either be used to create
    /// a new instance of some object that would perserve the information
    /// they represent, or their <see cref="System.ICloneable.Clone"/>
    /// method must be used. The same applies also for member objects,
    /// that are directly accessible as members of these event argument
    /// objects.<br/>
    /// <see cref="Ignored"/> and <see cref="Aborted"/> properties are not
    /// thread-safe.
    /// </remarks>
    /// <threadsafety static="true" instance="false"/>
    [Serializable]
    public class FtpListItemReceivedEventArgs : ListItemReceivedEventArgs
    {
        /// <summary>
        /// Set once in either constructor and never changed afterwards.
        /// </summary>
        private readonly FtpListingType _listingType;

        /// <summary>
        /// Type of received list.
        /// </summary>
        public FtpListingType ListingType
        {
            get { return _listingType; }
        }

        /// <summary>
        /// Parsed item that is to be added to returned list.
        /// </summary>
        /// <seealso cref="FtpItem"/>
        public new FtpItem Item => (FtpItem)base.Item;

        /// <summary>
        /// Internal alias for the base Ignored flag, read after handlers return.
        /// </summary>
        internal bool Ignore
        {
            get { return Ignored; }
        }

        /// <summary>
        /// Internal alias for the base Aborted flag, read after handlers return.
        /// </summary>
        internal bool AbortTransfer
        {
            get { return Aborted; }
        }

        /// <summary>
        /// Initializes a newly created FtpListItemReceivedEventArgs object with the specified listing type, unparsed raw line and parsed item.
        /// </summary>
        /// <param name="listingType">Listing type to parse raw line.</param>
        /// <param name="rawLine">Line to parse.</param>
        /// <param name="item">Item to associate with this object.</param>
        public FtpListItemReceivedEventArgs( FtpListingType listingType, string rawLine, FtpItem item )
            : base( rawLine, item )
        {
            _listingType = listingType;
        }

        /// <summary>
        /// Same as the public constructor, but also hands userState to the base class.
        /// </summary>
        internal FtpListItemReceivedEventArgs( FtpListingType listingType, string rawLine, FtpItem item, object userState )
            : base( rawLine, item, userState )
        {
            _listingType = listingType;
        }
    }

    /// <summary>
    /// Provides data for <see cref="Ftp.BatchTransferProblemDetected"/> event.
    /// </summary>
    /// <remarks>
    /// These objects are created only as arguments of event invocation
    /// and are valid only during such invocation. If their state should
    /// be preserved for future use, they should either be used to create
    /// a new instance of some object that would perserve the information
    /// they represent, or their <see cref="System.ICloneable.Clone"/>
    /// method must be used. The same applies also for member objects,
    /// that are directly accessible as members of these event argument
    /// objects.<br/>
    /// <see cref="Action"/> property is not thread-safe.
    /// </remarks>
    /// <threadsafety instance="false"/>
    [Serializable]
    public class FtpBatchTransferProblemDetectedEventArgs : EventArgs
    {
        /// <summary>
        /// Every property reads from this object when called, and the setters write into it. The
        /// handler's choices therefore reach whoever holds the same BatchProblemArgs.
        /// </summary>
        private draralor.ykhma _args;

        /// <summary>
        /// State in which the operation is, that caused this event.
        /// </summary>
        public FtpTransferState State
        {
            get
            {
                // Only uploading and downloading have an FTP state. Any other transfer action is
                // reported as None.
                switch ( _args.axkpt )
                {
                    case Rebex.IO.TransferAction.Uploading: return FtpTransferState.Uploading;
                    case Rebex.IO.TransferAction.Downloading: return FtpTransferState.Downloading;
                    default: return FtpTransferState.None;
                }
            }
        }

        /// <summary>
        /// Exception that describes the problem.
        /// </summary>
        /// <remarks>
        /// This problem can occur during uploading or downloading.
        /// To distinguinsh between these two states, use the <see cref="State"/>
        /// property.
        /// </remarks>
        public FtpBatchTransferException Exception
        {
            // Builds a new wrapper on every read, so two reads are never the same instance. The
            // cast throws InvalidCastException if the stored error is not an FtpException.
            get { return new FtpBatchTransferException( (FtpException)_args.bupra ); }
        }

        /// <summary>
        /// Path on the remote server. Returns <c>null</c> if the path is not known.
        /// </summary>
        public string RemotePath
        {
            get { return _args.ulnnr; }
        }

        /// <summary>
        /// Length of the file that is causing this event.
        /// </summary>
        /// <returns>Returns <c>-1</c> if remote file length is unknown.</returns>
        public long RemoteFileLength
        {
            get
            {
                // -1 marks an unknown length. It is used when no remote item is attached.
                if ( _args.lcjar != null )
                    return _args.lcjar.Length;
                return -1;
            }
        }

        /// <summary>
        /// Last modified date of the file that is causing this event.
        /// </summary>
        /// <returns>Returns <see cref="DateTime.MinValue"/> if remote file modified time is unknown.</returns>
        public DateTime RemoteFileModified
        {
            get
            {
                // Both the item and its write time must be present. Otherwise DateTime.MinValue
                // marks an unknown time.
                if ( _args.lcjar != null && _args.lcjar.LastWriteTime != null )
                    return _args.lcjar.LastWriteTime.Value;
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Path of the local file system.
        /// </summary>
        /// <returns>Returns <c>null</c> if the path is not known.</returns>
        public string LocalPath
        {
            get { return _args.swevr; }
        }

        /// <summary>
        /// Length of the file that is causing this event.
        /// </summary>
        /// <returns>Returns <c>-1</c> if local file length is unknown.</returns>
        public long LocalFileLength
        {
            get
            {
                // -1 marks an unknown length. It is used when no local item is attached.
                if ( _args.kzbmh != null )
                    return _args.kzbmh.Length;
                return -1;
            }
        }

        /// <summary>
        /// Last modified date of the file that is causing this event.
        /// </summary>
        /// <returns>Returns <see cref="DateTime.MinValue"/> if local file modified time is unknown.</returns>
        public DateTime LocalFileModified
        {
            get
            {
                // Both the item and its write time must be present. Otherwise DateTime.MinValue
                // marks an unknown time.
                if ( _args.kzbmh != null && _args.kzbmh.LastWriteTime != null )
                    return _args.kzbmh.LastWriteTime.Value;
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Type of detected problem.
        /// </summary>
        public FtpBatchTransferProblemType ProblemType
        {
            // Goes through Exception, so every read allocates a new FtpBatchTransferException.
            get { return (FtpBatchTransferProblemType)Exception.ProblemType; }
        }

        /// <summary>
        /// Actions that can be performed to resolve the problem.
        /// </summary>
        /// <see cref="IsActionPossible" />
        public FtpBatchTransferAction PossibleActions
        {
            // Clears bit 0x100 before converting, so that bit never shows up among the reported
            // possible actions. All other bits pass through unchanged.
            get { return (FtpBatchTransferAction)( (int)_args.uvixe & ~0x100 ); }
        }

        /// <summary>
        /// Gets or sets the action to perform.
        /// </summary>
        public FtpBatchTransferAction Action
        {
            // The cast keeps the numeric value, the reverse of the setter's cast.
            get { return (FtpBatchTransferAction)_args.btckf; }
            set
            {
                // Validation runs before the store. If ValidateAction throws, the previously
                // selected action stays in place. The cast keeps the numeric value, so
                // FtpBatchTransferAction values must match draralor.dwyhi values.
                _args.ppbdh( (draralor.dwyhi)value, value.ToString() );
                _args.btckf = (draralor.dwyhi)value;
            }
        }

        /// <summary>
        /// Gets or sets a new file name for the file that is causing this event.
        /// The file name should be set to together with <see cref="Action"/>.
        /// </summary>
        public string NewName
        {
            get { return _args.pjwyh; }
            set
            {
                // Same order as Action: validate first, then store. A rejected name therefore
                // never replaces the current one.
                _args.wngro( value );
                _args.pjwyh = value;
            }
        }

        internal FtpBatchTransferProblemDetectedEventArgs( draralor.ykhma args )
        {
            _args = args;
        }

        /// <summary>
        /// Identifies whether given action is suitable to the problem that is causing
        /// this event.
        /// </summary>
        /// <param name="action"></param>
        /// <returns><c>true</c> if the action can be performed; otherwise, <c>false</c>.</returns>
        public bool IsActionPossible( FtpBatchTransferAction action )
        {
            // The action is converted by numeric value, so both enums must keep the same
            // numbering.
            return _args.udddx( (draralor.dwyhi)action );
        }
    }


    /// <summary>
    /// Provides data for <see cref="Rebex.Net.Ftp.BatchTransferProgress"/> event.
    /// </summary>
    [Serializable]
    public class FtpBatchTransferProgressEventArgs : EventArgs
    {
		/// <summary>
		/// All properties except Operation read from this object when called. Nothing is copied at
		/// construction.
		/// </summary>
		private Rebex.IO.TransferProgressChangedEventArgs _args;
		private FtpBatchTransferOperation _step;

		/// <summary>
		/// Current state of transfer.
		/// </summary>
		public FtpTransferState State
		{
			get
			{
				// Same mapping as the problem event: any action other than upload or download is
				// reported as None.
				switch ( _args.Action )
				{
					case Rebex.IO.TransferAction.Uploading: return FtpTransferState.Uploading;
					case Rebex.IO.TransferAction.Downloading: return FtpTransferState.Downloading;
					default: return FtpTransferState.None;
				}
			}
		}

		/// <summary>
		/// Current operation being performed.
		/// </summary>
		/// <seealso cref="FtpBatchTransferOperation" />
		public FtpBatchTransferOperation Operation
		{
			get { return _step; }
		}

		/// <summary>
		/// Path of the remote server.
		/// </summary>
		public string RemotePath
		{
			// Only uploading sends to the remote side, so the target is remote there. Every other
			// action, including None, treats the source item as the remote one.
			get { return _args.Action == Rebex.IO.TransferAction.Uploading ? _args.TargetPath : _args.SourceItem.Path; }
		}

		/// <summary>
		/// Path of the local file system.
		/// </summary>
		public string LocalPath
		{
			// Mirror of RemotePath: the source is local only when uploading. Both getters
			// dereference SourceItem, which must be non-null here.
			get { return _args.Action == Rebex.IO.TransferAction.Uploading ? _args.SourceItem.Path : _args.TargetPath; }
		}

		/// <summary>
		/// Length of the file that is being processed.
		/// </summary>
		/// <returns>Returns <c>-1</c> if the processed item is not a file.</returns>
		public long CurrentFileLength
		{
			// Directories report -1 even if their item carries a length.
			get { return !_args.SourceItem.IsFile ? -1 : _args.SourceItem.Length; }
		}

		/// <summary>
		/// Last modified date of the file that is being processed.
		/// </summary>
		/// <returns>Returns <see cref="DateTime.MinValue"/> if file modified time is unknown.</returns>
		public DateTime CurrentFileModified
		{
			// A missing write time maps to DateTime.MinValue rather than throwing on .Value.
			get { return _args.SourceItem.LastWriteTime != null ? _args.SourceItem.LastWriteTime.Value : DateTime.MinValue; }
		}

		/// <summary>
		/// Overall count of files to process (including directories).
		/// </summary>
		public int FilesTotal
		{
			get { return _args.FilesTotal; }
		}

		/// <summary>
		/// Count of files that were already processed.
		/// </summary>
		public int FilesProcessed
		{
			get { return _args.FilesProcessed; }
		}

		/// <summary>
		/// Count of files that were already transferred.
		/// </summary>
		public int FilesTransferred
		{
			get { return _args.FilesTransferred; }
		}

		/// <summary>
		/// Count of bytes to transfer.
		/// </summary>
		public long BytesTotal
		{
			get { return _args.BytesTotal; }
		}

		/// <summary>
		/// Percentage of batch processed.
		/// </summary>
		public int ProcessedPercentage
		{
			// The step is cast by numeric value. FtpBatchTransferOperation values must line up
			// with draralor.jabzs for the percentage to be computed for the right
			// phase.
			get { return draralor.vphmh.tckxu( _args.Action, (draralor.jabzs)_step, _args.ProgressPercentage ); }
		}

		/// <summary>
		/// Initializes a newly created FtpBatchTransferProgressEventArgs object.
		/// </summary>
		/// <param name="step">Current batch operation.</param>
		/// <param name="args">Arguments from inner progress reports.</param>
		internal FtpBatchTransferProgressEventArgs( FtpBatchTransferOperation step, Rebex.IO.TransferProgressChangedEventArgs args )
        {
            _args = args;
			_step = step;
        }
    }

	#endregion Higher-level FTP events arguments
}
