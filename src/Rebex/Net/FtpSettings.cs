using System;
using System.ComponentModel;
using System.Globalization;
using Rebex.IO;


namespace Rebex.Net
{
	/// <summary>
	/// Represents the settings of the FTP client.
	/// </summary>
	[Serializable]
	public partial class FtpSettings : SslSettings, IFtpSettings, ICloneable, IWithCustomOptions
	{
		/// <summary>
		/// The only key IWithCustomOptions accepts; any other key throws.
		/// </summary>
		private const string CustomOption_KeepAliveUsingEmptyData = "KeepAliveUsingEmptyData";

		FtpOptions options;
		string as400ListingDateFormat;
		FtpSecureUpgradeType sslUpgradeType = FtpSecureUpgradeType.Any;
		Rebex.IO.LinkProcessingMode multiFileLinkMode;
		Rebex.IO.MoveMode multiFileMoveMode;
		Rebex.IO.ItemDateTimes restoreDateTime;
		TimeComparisonGranularity timeComparisonGranularity = TimeComparisonGranularity.Seconds;
		FtpChecksumType preferredChecksumType;
		int compressionLevel;

		/// <summary>
		/// Stored in milliseconds while the public property works in seconds; the default 30000 ms
		/// is 30 s.
		/// </summary>
		internal int gbbss = 30000;
		internal bool wgyua;
		internal int ManualVersion;
		internal bool SslDoNotInsertEmptyFragment;

		/// <summary>The TLS parameters of a session: the caller's copy, or new ones for the server's name, checking the server's certificate as the settings say.</summary>
		internal TlsParameters dqvuv(TlsParameters parameters, NetworkSession ftp, string serverName, Func<string, Exception> exceptionFactory)
		{
			TlsParameters result = parameters != null ? parameters.Clone() : new TlsParameters();
			if (result.CommonName == null)
				result.CommonName = serverName;
			// the session's verifier remembers the accepted server certificate for the data connections
			result.CertificateVerifier = new draralor.CachingCertificateVerifier((draralor.djfhz)ftp, parameters != null ? parameters.CertificateVerifier : null);
			return result;
		}

		/// <summary>
		/// Holds milliseconds despite the name: KeepAliveDuringIdleInterval stores value * 1000 and
		/// divides by 1000 on read. 0 means disabled.
		/// </summary>
		internal int _delayUntilGetShortBufferSeconds;

		/// <summary>
		/// Not serialized, and Clone resets it to 0, so a copy always starts from 0.
		/// </summary>
		[NonSerialized]
		internal int
			_delayUntilGetShortBufferMs;

		/// <summary>
		/// Initializes a new instance of the <see cref="FtpSettings"/> class.
		/// </summary>
		public FtpSettings()
		{
			// Auto-properties default to false, so their true defaults must be set here;
			// PreferredChecksumType goes through its validating setter.
			this.SslReuseSessions = true;
			this.PreferredChecksumType = FtpChecksumType.SHA1;
			// Replaces the whole flag set, leaving only ReuseControlConnectionSession on.
			options = FtpOptions.ReuseControlConnectionSession;
			// Assigned directly, bypassing the setter; 6 lies within the 0..9 range it enforces.
			compressionLevel = 6;
			SkipDuplicateItems = true;
			BackslashIsRemoteDirectorySeparator = true;
		}

		internal FtpOptions GetOptions()
		{
			return options;
		}

		internal void SetOptions(FtpOptions aOptions)
		{
			options = aOptions;
		}

		bool IsOptionEnabled(FtpOptions aOption)
		{
			// True only when every bit of aOption is set; a multi-bit mask with any bit clear
			// reads as false.
			return (options & aOption) == aOption;
		}

		void SetOption(FtpOptions aOption, bool aValue)
		{
			// Touches only the bits of aOption; all other flags keep their state.
			if (aValue)
				options |= aOption;
			else
				options &= ~aOption;
		}

		/// <summary>
		/// Creates new object that is a copy of the current instance.
		/// </summary>
		/// <returns>The cloned object.</returns>
		public FtpSettings Clone()
		{
			// Shallow copy: options and the other value fields become independent, but
			// reference-type members, including any inherited from SslSettings, are shared with
			// the original.
			var clone = (FtpSettings)this.MemberwiseClone();
			clone._delayUntilGetShortBufferMs = 0;
			return clone;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		#region IWithCustomOptions

		object IWithCustomOptions.GetCustomOption(string key)
		{
			switch (key)
			{
				case CustomOption_KeepAliveUsingEmptyData:
					return this.wgyua;
			}

			// Unknown keys throw InvalidOperationException, not an argument exception.
			throw new InvalidOperationException("Unsupported option.");
		}

		void IWithCustomOptions.SetCustomOption(string key, object value)
		{
			switch (key)
			{
				case CustomOption_KeepAliveUsingEmptyData:
					// A null or non-bool value turns the option off instead of throwing.
					this.wgyua = value is bool && (bool)value; // default: false
					return;
			}

			throw new InvalidOperationException("Unsupported option.");
		}

		#endregion

		#region Options

		/// <summary>
		/// Do not send any signals over the control connection during transfer interruption.
		/// </summary>
		/// <value><c>true</c> if do not send any signals; otherwise, <c>false</c>.</value>
		public bool DoNotSendSignals
		{
			get { return IsOptionEnabled(FtpOptions.DoNotSendSignals); }
			set { SetOption(FtpOptions.DoNotSendSignals, value); }
		}

		/// <summary>
		/// Do not send the ABOR command when aborting the data transfer.
		/// </summary>
		/// <value><c>true</c> if do not send the ABOR command; otherwise, <c>false</c>.</value>
		public bool DoNotSendAbort
		{
			get { return IsOptionEnabled(FtpOptions.DoNotSendAbort); }
			set { SetOption(FtpOptions.DoNotSendAbort, value); }
		}

		/// <summary>
		/// Keeps the control connection alive while transferring data.
		/// </summary>
		public bool KeepAliveDuringTransfer
		{
			get { return IsOptionEnabled(FtpOptions.KeepAliveDuringTransfer); }
			set { SetOption(FtpOptions.KeepAliveDuringTransfer, value); }
		}

		/// <summary>
		/// This option has been deprecated.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("This option has been deprecated and should no longer be used.", false)]
		public bool ForceSilentCcc
		{
			get { return IsOptionEnabled(FtpOptions.ForceSilentCcc); }
			set { SetOption(FtpOptions.ForceSilentCcc, value); }
		}

		/// <summary>
		/// Forces the CCC command to be sent when using explicit TLS protection.
		/// </summary>
		public bool ForceActiveCcc
		{
			get { return IsOptionEnabled(FtpOptions.ForceActiveCcc); }
			set { SetOption(FtpOptions.ForceActiveCcc, value); }
		}

		/// <summary>
		/// Makes asynchronous send methods send the data asynchronously.
		/// </summary>
		public bool SendDataAsynchronously
		{
			get { return IsOptionEnabled(FtpOptions.SendDataAsynchronously); }
			set { SetOption(FtpOptions.SendDataAsynchronously, value); }
		}

		/// <summary>
		/// Applies the timeout to asynchronous methods as well.
		/// </summary>
		public bool TimeoutAsynchronousMethods
		{
			get { return IsOptionEnabled(FtpOptions.TimeoutAsynchronousMethods); }
			set { SetOption(FtpOptions.TimeoutAsynchronousMethods, value); }
		}

		/// <summary>
		/// Do not attempt to detect server's FTP features.
		/// </summary>
		public bool DoNotDetectFeatures
		{
			get { return IsOptionEnabled(FtpOptions.DoNotDetectFeatures); }
			set { SetOption(FtpOptions.DoNotDetectFeatures, value); }
		}

		/// <summary>
		/// Ignore server IP address specified in PASV command response. Always use the original control
		/// connection IP for data transfers.
		/// </summary>
		/// <value><c>true</c> if to ignore server IP address specified in PASV command response; otherwise, <c>false</c>.</value>
		public bool IgnorePassiveModeAddress
		{
			get { return IsOptionEnabled(FtpOptions.IgnorePassiveModeAddress); }
			set { SetOption(FtpOptions.IgnorePassiveModeAddress, value); }
		}

		/// <summary>
		/// Enable using multiple blocking (and asynchronous non-blocking) calls at the
		/// same time.
		/// </summary>
		/// <value><c>true</c> if multiple blocking calls are enabled; otherwise, <c>false</c>.</value>
		public bool EnableMultipleBlockingCalls
		{
			get { return IsOptionEnabled(FtpOptions.EnableMultipleBlockingCalls); }
			set { SetOption(FtpOptions.EnableMultipleBlockingCalls, value); }
		}

		/// <summary>
		/// Pause before closing data connection and waiting for a final server reply about
		/// success or failure.
		/// </summary>
		public bool PauseBeforeUploadClose
		{
			get { return IsOptionEnabled(FtpOptions.PauseBeforeUploadClose); }
			set { SetOption(FtpOptions.PauseBeforeUploadClose, value); }
		}

		/// <summary>
		/// Disable the workaround for servers sending an invalid address for passive mode.
		/// </summary>
		public bool DisableInvalidPassiveModeAddressWorkaround
		{
			get { return IsOptionEnabled(FtpOptions.DisableInvalidPassiveModeAddressWorkaround); }
			set { SetOption(FtpOptions.DisableInvalidPassiveModeAddressWorkaround, value); }
		}

		/// <summary>
		/// Flushes control connection when sending ABOR.
		/// </summary>
		/// <value>
		///   <c>true</c> if flush control connection; otherwise, <c>false</c>.
		/// </value>
		public bool EnableControlConnectionFlushing
		{
			get { return IsOptionEnabled(FtpOptions.EnableControlConnectionFlushing); }
			set { SetOption(FtpOptions.EnableControlConnectionFlushing, value); }
		}

		/// <summary>
		/// Do not open passive data connection right away - connect on later demand.
		/// </summary>
		public bool ConnectPassiveLater
		{
			get { return IsOptionEnabled(FtpOptions.ConnectPassiveLater); }
			set { SetOption(FtpOptions.ConnectPassiveLater, value); }
		}

		/// <summary>
		/// Use large socket buffers for transfers.
		/// </summary>
		/// <value><c>true</c> if use large socket buffers for transfers; otherwise, <c>false</c>.</value>
		public bool UseLargeBuffers
		{
			get { return IsOptionEnabled(FtpOptions.UseLargeBuffers); }
			set { SetOption(FtpOptions.UseLargeBuffers, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to reuse control connection session ID for reusing data channels SSL sessions.
		/// </summary>
		/// <value>
		///   <c>true</c> if control connection session ID should be reused; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>This option is turned on by default.</remarks>
		public bool ReuseControlConnectionSession
		{
			get { return IsOptionEnabled(FtpOptions.ReuseControlConnectionSession); }
			set { SetOption(FtpOptions.ReuseControlConnectionSession, value); }
		}

		/// <summary>
		/// Forces listing hidden files.
		/// </summary>
		/// <value><c>true</c> if to force to also list hidden files; otherwise, <c>false</c>.</value>
		public bool ForceListHiddenFiles
		{
			get { return IsOptionEnabled(FtpOptions.ForceListHiddenFiles); }
			set { SetOption(FtpOptions.ForceListHiddenFiles, value); }
		}

		/// <summary>
		/// Disables percentage progress reporting.
		/// </summary>
		/// <value><c>true</c> if to disable percent progress; otherwise, <c>false</c>.</value>
		public bool DisableProgressPercentage
		{
			get { return IsOptionEnabled(FtpOptions.DisableProgressPercentage); }
			set { SetOption(FtpOptions.DisableProgressPercentage, value); }
		}

		#endregion Options

		/// <summary>
		/// Specifies how links (symlinks, shortcuts) are processed during multi-file FTP operations.
		/// </summary>
		/// <value>The multi file link mode.</value>
		public Rebex.IO.LinkProcessingMode MultiFileLinkMode
		{
			get { return multiFileLinkMode; }
			set
			{
				Utils.CheckEnumArgument(typeof(Rebex.IO.LinkProcessingMode), value, "value");
				multiFileLinkMode = value;
			}
		}

		/// <summary>
		/// Indicates whether to use copy or delete-source semantics for multi-file operations.
		/// </summary>
		/// <value>The multi file move mode.</value>
		public Rebex.IO.MoveMode MultiFileMoveMode
		{
			get { return multiFileMoveMode; }
			set
			{
				Utils.CheckEnumArgument(typeof(Rebex.IO.MoveMode), value, "value");
				multiFileMoveMode = value;
			}
		}

		/// <summary>
		/// Specifies whether to restore date and time (of file creation and of last modification) on multi-file operations.
		/// </summary>
		/// <value>The date and time values to restore.</value>
		public Rebex.IO.ItemDateTimes RestoreDateTime
		{
			get { return restoreDateTime; }
			set
			{
				Utils.CheckEnumArgument(typeof(Rebex.IO.ItemDateTimes), value, "value");
				restoreDateTime = value;
			}
		}

		/// <summary>
		/// Gets or sets the timestamp precision used when comparing file timestamps.
		/// </summary>
		/// <value>The time comparison granularity.</value>
		public TimeComparisonGranularity TimeComparisonGranularity
		{
			get { return timeComparisonGranularity; }
			set
			{
				Utils.CheckEnumArgument(typeof(TimeComparisonGranularity), value, "value");
				timeComparisonGranularity = value;
			}
		}

		/// <summary>
		/// Determines whether to re-check item existence during multi-file transfers.
		/// </summary>
		/// <value><c>true</c> if recheck item existence; otherwise, <c>false</c>.</value>
		public bool RecheckItemExistence { get; set; }

		/// <summary>
		/// Determines preferred FTP file-transfer checksum type.
		/// </summary>
		/// <seealso cref="Rebex.Net.FtpChecksumType"/>
		public FtpChecksumType PreferredChecksumType
		{
			get { return preferredChecksumType; }
			set
			{
				Utils.CheckEnumArgument(typeof(FtpChecksumType), value, "value");
				this.preferredChecksumType = value;
			}
		}
		
		/// <summary>
		/// Interval in seconds of keep-alive commands sent while transferring data.
		/// </summary>
		/// <value>The keep alive interval in seconds (at least 30).</value>
		public int KeepAliveDuringTransferInterval
		{
			// Integer division is exact because the setter only ever stores whole seconds times
			// 1000.
			get { return gbbss / 1000; }
			set
			{
				// Values below 30, including zero and negatives, are raised to 30 without error.
				// The upper bound keeps value * 1000 within int: 2147483 * 1000 = 2,147,483,000
				// fits, while 2147484 would overflow. Setting 45 stores 45000; setting 10 stores
				// 30000.
				if (value < 30)
					value = 30;
				else if (value > 2147483)
					throw ExceptionFactory.CreateArgumentOutOfRangeException("value", value, "Argument is out of range of valid values.");
				gbbss = value * 1000;
			}
		}

		/// <summary>
		/// Interval in seconds of keep-alive commands sent while idle.
		/// </summary>
		/// <remarks>A value of 0 or less disables it. Values below 30 are set to 30.</remarks>
		[Browsable(false)]
		[Obsolete("This property has been deprecated. Please call Ftp.KeepAlive() from your code instead to keep the connection alive when idle.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int KeepAliveDuringIdleInterval
		{
			// Divides by 1000 because the field holds milliseconds.
			get { return _delayUntilGetShortBufferSeconds / 1000; }
			set
			{
				// 0 or less disables the interval and 1..29 become 30, with the same overflow
				// bound as above; -5 stores 0, 10 stores 30000.
				if (value <= 0)
					value = 0;
				else if (value < 30)
					value = 30;
				else if (value > 2147483)
					throw ExceptionFactory.CreateArgumentOutOfRangeException("value", value, "Argument is out of range of valid values.");

				_delayUntilGetShortBufferSeconds = value * 1000;
			}
		}


		/// <summary>
		/// Always use the MDTM command to obtain file date.
		/// </summary>
		/// <value><c>True</c> to use the MDTM command; otherwise, <c>false</c>.</value>
		public bool ForceMdtmForGetFileDateTime { get; set; }

		/// <summary>
		/// Gets or sets the command used to upload files. Default value is null.
		/// </summary>
		public string UploadCommand { get; set; }

		/// <summary>
		/// Marks that the FTP server uses legacy paths.
		/// </summary>
		/// <value><c>true</c> if use legacy paths; otherwise, <c>false</c>.</value>
		public bool UseLegacyPaths { get; set; }

		/// <summary>
		/// Always use CWD command to detect directory existence (instead of advanced detection mechanism).
		/// </summary>
		/// <value><c>true</c> if force simple directory exists check; otherwise, <c>false</c>.</value>
		public bool ForceSimpleDirectoryExists { get; set; }

		/// <summary>
		/// Raise FTP events from the current thread.
		/// </summary>
		/// <value><c>true</c> if raise events from current application thread; otherwise, <c>false</c>.</value>
		public bool RaiseEventsFromCurrentThread { get; set; }

		/// <summary>
		/// Gets or sets the date format used in AS400 server listings.
		/// </summary>
		/// <value>The date format (YMD, MDY, DMY, and others) or <c>null</c>.</value>
		public string As400ListingDateFormat
		{
			get { return this.as400ListingDateFormat; }
			set
			{
				// null clears the format and skips all checks.
				if (value == null)
				{
					this.as400ListingDateFormat = null;
					return;
				}

				// parse value
				if (value.Length != 3) throw ExceptionFactory.CreateArgumentOutOfRangeException("value", value, "Invalid date format provided. Value should be in format 'YMD', 'DMY', 'MDY', etc.");

				// Lower-cased only for checking; the stored value keeps the caller's casing, e.g.
				// "dMy".
				string formatString = value.ToLower(CultureInfo.InvariantCulture);
				int i = 0;
				// Weights y=4, m=2, d=1. Three letters from y, m and d sum to 7 only when each
				// appears exactly once, so "YMD" and "dmy" pass while "YYD" (9) and "MMD" (5)
				// fail.
				foreach (char c in formatString)
				{
					switch (c)
					{
						case 'y':
							i += 4;
							break;
						case 'm':
							i += 2;
							break;
						case 'd':
							i += 1;
							break;
						default:
							throw ExceptionFactory.CreateArgumentOutOfRangeException("value", value, "Invalid date format provided. Value should be in format 'YMD', 'DMY', 'MDY', etc.");
					}
				}

				if (i != (4 + 2 + 1))
					throw ExceptionFactory.CreateArgumentOutOfRangeException("value", value, "Invalid date format provided. Value should be in format 'YMD', 'DMY', 'MDY', etc.");

				this.as400ListingDateFormat = value;
			}
		}

		/// <summary>
		/// Disables the implicit AS400 name formatting.
		/// </summary>
		public bool DisableImplicitAs400NameFormat { get; set; }
		
		/// <summary>
		/// Gets or sets the SSL upgrade type used to secure the connection. Default value is <see cref="FtpSecureUpgradeType.Any"/>.
		/// </summary>
		/// <value>The type of the SSL upgrade.</value>
		public FtpSecureUpgradeType SslUpgradeType
		{
			get { return sslUpgradeType; }
			set
			{
				// Only these three values are accepted; any other value throws, even one defined
				// in the enum.
				switch (value)
				{
					case FtpSecureUpgradeType.Any:
						sslUpgradeType = value;
						break;
					case FtpSecureUpgradeType.TLS:
						sslUpgradeType = value;
						break;
					case FtpSecureUpgradeType.SSL:
						sslUpgradeType = value;
						break;
					default:
						throw ExceptionFactory.CreateArgumentOutOfRangeException("value", value, "Unsupported upgrade type.");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether to reuse SSL sessions. Turned on by default.
		/// </summary>
		public bool SslReuseSessions { get; set; }

		/// <summary>
		/// Forces the use of extended data channel commands.
		/// </summary>
		public bool ForceExtendedDataChannelCommand { get; set; }

		/// <summary>
		/// Forces IP resolution of the target server name when connecting.
		/// </summary>
		public bool AlwaysResolveServerName { get; set; }

		/// <summary>
		/// Forces or disables FEAT negotiation. When <c>null</c>, the default behavior is used.
		/// </summary>
		public bool? EnableFactsNegotiation { get; set; }

		/// <summary>
		/// Gets or sets the compression level.
		/// Values must be in range 0..9, default is 6.
		/// </summary>
		/// <value>The compression level.</value>
		public int CompressionLevel
		{
			get { return this.compressionLevel; }
			set
			{
				// Accepts 0..9 inclusive; an out-of-range value throws and leaves the current
				// level unchanged.
				if (value < 0 || value > 9)
				{
					throw ExceptionFactory.CreateArgumentOutOfRangeException("value", value, "Invalid compression level. Possible values are 0-9.");
				}
				this.compressionLevel = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to skip duplicate items. Turned on by default.
		/// </summary>
		/// <value><c>true</c> if duplicate items are skipped; otherwise, <c>false</c>.</value>
		public bool SkipDuplicateItems { get; set; }

		/// <summary>
		/// Indicates whether to use or ignore backslash character as a remote directory separator.
		/// </summary>
		/// <value><c>true</c> if backslash should be used as a remote directory separator; otherwise, <c>false</c>.</value>
		public bool BackslashIsRemoteDirectorySeparator { get; set; }

		/// <summary>
		/// Determines whether a dummy rename is used to detect file existence.
		/// </summary>
		/// <value><c>true</c> if to enable dummy rename for file exists; otherwise, <c>false</c>.</value>
		public bool EnableDummyRenameForFileExists { get; set; }

		/// <summary>
		/// Enables or disables the broken shutdown workaround. When <c>null</c>, the default behavior is used.
		/// </summary>
		public bool? EnableBrokenShutdownWorkaround { get; set; }
	}
}
