using System;
using System.IO;
using System.Net;
using System.Threading;
using Rebex.IO;
using System.ComponentModel;
using Rebex.Net;
using draralor;

namespace Rebex.Net
{
	public partial class Ftp : NetworkSession, IFtp, ICertificateEventSource, IDisposable
	{
		#region events

		private void OnBatchTransferProgress(FtpBatchTransferProgressEventArgs e)
		{
			if (_hasBatchTransferProgress)
				_BatchTransferProgress(this, e);
		}

		#endregion

		internal void OnBatchTransferProgress(FtpBatchTransferOperation operation, TransferDirection transferDirection)
		{
			if (!_hasBatchTransferProgress)
				return;

			OnInvoke<FtpBatchTransferProgressEventArgs>(OnBatchTransferProgress,
				new FtpBatchTransferProgressEventArgs(operation,
					new FtpTransferProgressChangedEventArgs(
						Rebex.IO.TransferProgressState.None,
						transferDirection,
						0,
						0
					)
				)
			);
		}

		#region OnCertificateReceived

		private void OnCertificateReceived(SslCertificateValidationEventArgs e)
		{
			EventHandler<SslCertificateValidationEventArgs> handler = _CertificateReceived;
			if (handler != null)
				handler(this, e);
		}

		void ICertificateEventSource.RaiseCertificateReceived(SslCertificateValidationEventArgs e)
		{
			if (!((ICertificateEventSource)this).HasCertificateReceivedHandlers)
				return;

			OnInvokeSynchronously<SslCertificateValidationEventArgs>(OnCertificateReceived, e);
		}

		#endregion

		#region OnListItemReceived

		/// <summary>
		/// ListItemReceived and FileFound get the same event args, in that order.
		/// </summary>
		private void OnListItemReceived(FtpListItemReceivedEventArgs e)
		{
			EventHandler<FtpListItemReceivedEventArgs> handler = _ListItemReceived;
			if (handler != null)
				handler(this, e);

			if (_FileFound != null)
				_FileFound(this, e);
		}

		internal void TriggerListItemReceived(FtpListItemReceivedEventArgs e)
		{
			if (!_hasListItemReceived)
				return;

			OnInvokeSynchronously<FtpListItemReceivedEventArgs>(OnListItemReceived, e);
		}

		#endregion

		#region OnProblemDetected

		/// <summary>
		/// ProblemDetected and ProblemFound get the same args, so a change made by the first
		/// handler is seen by the second.
		/// </summary>
		private void OnProblemDetected(FtpProblemDetectedEventArgs e)
		{
			EventHandler<FtpProblemDetectedEventArgs> handler = _ProblemDetected;
			if (handler != null)
				handler(this, e);

			if (_ProblemFound != null)
				_ProblemFound(this, e);
		}

		internal void TriggerProblemDetected(FtpProblemDetectedEventArgs e)
		{
			if (!_hasProblemDetected)
				return;

			OnInvokeSynchronously<FtpProblemDetectedEventArgs>(OnProblemDetected, e);
		}

		#endregion

		#region OnTraversing

		private void OnTraversing(FtpTraversingEventArgs args)
		{
			if (_Traversing != null)
				_Traversing(this, args);

			if (_DirectoryTreeTraversing != null)
				_DirectoryTreeTraversing(this, args);
		}

		private void OnTraversing(Rebex.IO.TraversingState state, TransferDirection transferDirection)
		{
			TriggerTraversing(new FtpTraversingEventArgs(state, transferDirection));
		}

		internal void TriggerTraversing(FtpTraversingEventArgs args)
		{
			if (!_hasTraversing)
				return;

			OnInvoke<FtpTraversingEventArgs>(OnTraversing, args);
		}

		#endregion

		#region OnBytesTransferred

		private void OnTransferProgressChanged(bool forceReport, long position, TransferDirection transferDirection, ref long numReported,
			ref long speed, ref int syncTickCount)
		{
			if (!ShouldReportProgress(transferDirection))
				return;

			// This assumes fewer than int.MaxValue bytes pass between two reports. A zero or
			// negative delta skips the speed update and still reports.
			int delta = (int)(position - numReported);
			if (delta > 0)
			{
				var tick = Environment.TickCount;
				// Environment.TickCount wraps about every 24.9 days, but the unchecked int
				// subtraction still gives the right interval across the wrap.
				var elapsed = tick - syncTickCount;
				// Progress is sampled at most once per 100 ms. A faster update is dropped unless
				// forceReport is set, and numReported is left alone so its bytes count toward the
				// next sample.
				if (elapsed >= 100)
				{
					syncTickCount = tick;
					numReported = position;

					// Bytes per second from this sample. For example, 32768 bytes over 250 ms
					// gives 32768 * 1000 / 250 = 131072.
					var current = (long)delta * 1000 / elapsed;
					// Speed 0 means nothing has been measured yet. The first sample only sets the
					// marker -1, and the second sample becomes the starting speed, so a skewed
					// first interval is not used.
					if (speed <= 0)
					{
						if (speed == 0)
							current = -1;
						speed = current;
					}
					else
					{
						// Moving average weighting history 7/8 and the new sample 1/8. For
						// example, with speed 800 and current 1600 the result is (800 * 7 + 1600)
						// / 8 = 900.
						speed = (speed * 7 + current) / 8;
					}
				}
				else
				{
					if (!forceReport)
					{
						return;
					}
				}
			}

			// The marker -1 is never passed out, because a speed that is not positive is reported
			// as 0.
			OnTransferProgressChanged(_transferState, forceReport, transferDirection.LocalPath, transferDirection.RemotePath,
				transferDirection.bytesTotal, position, delta, speed > 0 ? speed : 0);

			// Listings are excluded, so their bytes do not add to the file transfer totals.
			if (_hasTransferProgress &&
				transferDirection.TransferAction != TransferAction.Listing && delta > 0)
			{
				if (speed > 0)
					transferDirection.transferSpeed = speed;
				transferDirection.bytesTransferredRaw = position;
				transferDirection.bytesTransferredTotal += delta;

				// The reported position is capped at bytesTotal, so a transfer that writes more
				// than announced never reports over 100 %.
				long bytesTransferred = position;
				if (transferDirection.bytesTransferredRaw > transferDirection.bytesTotal)
					bytesTransferred = transferDirection.bytesTotal;

				OnTransferProgressChanged(Rebex.IO.TransferProgressState.DataBlockProcessed, transferDirection, bytesTransferred, delta);
			}
		}

		private void OnTransferProgressChanged(FtpTransferProgressChangedEventArgs e)
		{
			var handler = _TransferProgressChanged;
			if (handler != null)
				handler(this, e);

			if (_BytesTransferred != null)
				_BytesTransferred(this, e);
		}

		internal void TriggerTransferProgressChanged(FtpTransferProgressChangedEventArgs e)
		{
			if (!_hasTransferProgress)
				return;

			OnInvoke<FtpTransferProgressChangedEventArgs>(OnTransferProgressChanged, e);
		}

		#endregion

		#region OnTransferProgressChanged

		private void OnTransferProgressChanged(Rebex.IO.TransferProgressState state, TransferDirection transferDirection)
		{
			OnTransferProgressChanged(state, transferDirection, 0, 0);
		}

		private void OnTransferProgressChanged(Rebex.IO.TransferProgressState state, TransferDirection transferDirection,
			long numOperationBytes, int lastBlockSize)
		{
			TriggerTransferProgressChanged(new FtpTransferProgressChangedEventArgs(state, transferDirection,
				numOperationBytes, lastBlockSize));
		}

		#endregion

		#region OnDeleteProgressChanged

		private void OnDeleteProgressChanged(FtpDeleteProgressChangedEventArgs e)
		{
			var handler = _DeleteProgressChanged;
			if (handler != null)
				handler(this, e);

			if (_DeletingProgressChanged != null)
				_DeletingProgressChanged(this, e);
		}

		private void OnDeleteProgressChanged(Rebex.IO.DeleteProgressState state, TransferDirection transferDirection)
		{
			TriggerDeleteProgressChanged(new FtpDeleteProgressChangedEventArgs(state, transferDirection));
		}

		internal void TriggerDeleteProgressChanged(FtpDeleteProgressChangedEventArgs e)
		{
			if (!_hasDeleteProgress)
				return;

			OnInvoke<FtpDeleteProgressChangedEventArgs>(OnDeleteProgressChanged, e);
		}

		#endregion

		#region OnCommandSent

		private void TriggerCommandSent(string command)
		{
			// Every command is logged, even when no CommandSent handler is attached.
			var logWriter = LogWriter;
			if (logWriter != null)
				WriteToLog(LogLevel.Info, "Command", command);

			if (_CommandSent != null)
				OnInvoke<FtpCommandSentEventArgs>(OnCommandSent, new FtpCommandSentEventArgs(command));
		}

		internal void TriggerResponseRead(string response)
		{
			var logWriter = LogWriter;
			if (logWriter != null)
				WriteToLog(LogLevel.Info, "Response", response);

			if (_ResponseRead != null)
				OnInvoke<FtpResponseReadEventArgs>(OnResponseRead, new FtpResponseReadEventArgs(response));
		}

		#endregion

		internal object AsyncState
		{
			// Null when no async operation is in progress.
			get { return _asyncResult == null ? null : ((IAsyncResult)_asyncResult).AsyncState; }
		}

		private System.Text.Encoding _encoding = EncodingTools.Default;

		#region TlsDebug

		/// <summary>
		/// Timeouts in milliseconds: 60 s for a command, 3 s for an abort to take effect.
		/// </summary>
		private int _commandTimeout = 60 * 1000;
		private int _abortTimeout = 3 * 1000;
		private FtpProxy _FTPProxy = new FtpProxy();

		private object _instanceLock = new object();
		private FtpExtensions _allowedFTPCommands = (FtpExtensions)1535;
		private bool _defaultDataChannelEncryption = true;
		private int _dataChannelBufferSize = 16384;
		private PortRange _localDataPortRange = PortRange.Any;
		private IPAddress _localDataAddress = IPAddress.None;
		private byte[] _localDataChannelCertificateFingerprint = new byte[0x10000];

		private bool _isEnabled = true;

		private TlsDebugLevel _TLSDebugLevel = Rebex.Net.TlsDebugLevel.Important;

		/// <summary>
		/// Enables / disables debug output.
		/// </summary>
		/// <include file='Ex.xml' path='ex/m[@name="Debug"]/node()' />
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("TlsDebug event API has been deprecated and will be removed. Use LogWriter instead.", true)]
		public TlsDebugLevel TlsDebugLevel
		{
			set
			{
				lock (this)
				{
					_TLSDebugLevel = value;
					if (_dataStreamListener != null)
						_dataStreamListener.ApplyTlsDebugLevel(value, _TLSDebug);
					if (_dataStreamBlocker != null)
						_dataStreamBlocker.ApplyTlsDebugLevel(value, _TLSDebug);
				}
			}
			get { return _TLSDebugLevel; }
		}

		/// <summary>
		/// Occurs when the debug output becomes available.
		/// To enable, add handler to this event then call <see cref="Rebex.Net.Ftp.Connect(string,int)"/> method.
		/// Specify detail via the <see cref="Rebex.Net.Ftp.TlsDebugLevel"/> property.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("TlsDebug event API has been deprecated and will be removed. Use LogWriter instead.", true)]
		public event EventHandler<FtpTlsDebugEventArgs> TlsDebug
		{
			add
			{
				lock (this)
				{
					_TLSDebug += value;
					if (_dataStreamListener != null)
						_dataStreamListener.ApplyTlsDebugLevel(_TLSDebugLevel, _TLSDebug);
					if (_dataStreamBlocker != null)
						_dataStreamBlocker.ApplyTlsDebugLevel(_TLSDebugLevel, _TLSDebug);
				}
			}
			remove
			{
				lock (this)
				{
					_TLSDebug -= value;
					if (_dataStreamListener != null)
						_dataStreamListener.ApplyTlsDebugLevel(_TLSDebugLevel, _TLSDebug);
					if (_dataStreamBlocker != null)
						_dataStreamBlocker.ApplyTlsDebugLevel(_TLSDebugLevel, _TLSDebug);
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="TlsDebug"/> event.
		/// </summary>
		/// <param name="e">An <see cref="FtpTlsDebugEventArgs"/> that contains the event data.</param>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("TlsDebug event API has been deprecated and will be removed. Use LogWriter instead.", true)]
		protected virtual void OnTlsDebug(FtpTlsDebugEventArgs e)
		{
			EventHandler<FtpTlsDebugEventArgs> handler = _TLSDebug;
			if (handler != null)
				handler(this, e);
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="Ftp"/> class.
		/// </summary>
		public Ftp()
		{
			// Settings is assigned after the reset, so ResetObjectToInitialState never sees
			// settings that are half set up.
			FtpInitializer.Initialize();
			_transferType = FtpTransferType.Binary;
			_transferMode = FtpTransferMode.Stream;
			ResetObjectToInitialState();
			Settings = new FtpSettings();
		}

		/// <summary>
		/// Returns true when the caller may proceed and false when it must wait. The thread that
		/// runs the pending async operation is let in, so the operation can call synchronous
		/// members of this session.
		/// </summary>
		private bool CanStartOperation()
		{
			if (_asyncResult != null)
			{
				if (_asyncResult.Thread == Thread.CurrentThread.ManagedThreadId)
					return true;

				// Without EnableMultipleBlockingCalls, a second concurrent call fails at once
				// instead of waiting.
				if (!CurrentSettings.EnableMultipleBlockingCalls) {
					WriteToLog(LogLevel.Error, "Info", "Another operation is pending.");
					throw new FtpException("Another operation is pending.", FtpExceptionStatus.Pending);
				}

				return false;
			}

			if (!_operationInProgress)
				return true;
			
			if (CurrentSettings.EnableMultipleBlockingCalls) {
				return false;
			} else {
				WriteToLog(LogLevel.Error, "Info", "Another operation is pending.");
				throw new FtpException("Another operation is pending.", FtpExceptionStatus.Pending);
			}
		}

		/// <summary>
		/// Polls every 1 ms until the session is free. The monitor is released between tries so the
		/// operation in progress can finish and unlock. Disposal is checked on every try, so
		/// waiters fail once the object is disposed.
		/// </summary>
		private void LockForOperation()
		{
			bool locked;
			while (true)
			{
				locked = false;
				try
				{
					Monitor.Enter(_instanceLock, ref locked);
					if (_state == FtpState.Disposed)
						throw new ObjectDisposedException(_objectName, "Ftp object was disposed.");

					if (CanStartOperation())
					{
						_operationInProgress = true;
						break;
					}
				}
				finally
				{
					if (locked)
					{
						Monitor.Exit(_instanceLock);
					}
				}

				// busy loop
				Thread.Sleep(1);
			}
		}

		/// <summary>
		/// While an async result is set, it owns the session lock and clearing is left to it.
		/// Unlocking an unlocked session is only tolerated once the session is disconnected or
		/// disposed.
		/// </summary>
		private void UnlockOperation()
		{
			bool locked = false;
			try
			{
				Monitor.Enter(_instanceLock, ref locked);
				if (_asyncResult != null)
					return;

				if (!_operationInProgress)
				{
					if (_state != FtpState.Disconnected && _state != FtpState.Disposed)
					{
						WriteToLog(LogLevel.Error, "Info", "Ftp object is not locked.");
						throw new InvalidOperationException("Ftp object is not locked.");
					}
				}
				_operationInProgress = false;
				// Each abort request applies only to the operation it was raised during.
				_abortPending = false;
			}
			finally
			{
				if (locked)
				{
					Monitor.Exit(_instanceLock);
				}
			}
		}

		private void SetTransferState(FtpTransferState transferState, long length, string localDirectoryPath,
			string remoteDirectoryPath)
		{
			// Repeated states raise no event. This check reads the field outside the lock.
			if (_transferState == transferState)
				return;

			bool locked = false;
			try
			{
				Monitor.Enter(_instanceLock, ref locked);
				_transferState = transferState;
			}
			finally
			{
				if (locked)
				{
					Monitor.Exit(_instanceLock);
				}
			}

			OnTransferProgressChanged(_transferState, false, localDirectoryPath, remoteDirectoryPath, length, 0, 0, 0);
		}

		/// <summary>
		/// Allowed transitions: Disconnected can only become Connecting or Disposed, nothing leaves
		/// Disposed, Connecting is refused once connected, and Sending needs Ready or Processing.
		/// </summary>
		private void SetState(FtpState state)
		{
			if (_state == state)
				return;

			FtpState original = _state;
			if (original == FtpState.Disconnected)
			{
				switch (state)
				{
					case FtpState.Connecting:
					case FtpState.Disposed:
						_state = state;
						OnStateChanged(original, state);
						return;
				}
				throw new InvalidOperationException("Not connected to the server.");
			}

			if (original == FtpState.Disposed)
				throw new ObjectDisposedException(_objectName);

			switch (state)
			{
				case FtpState.Connecting:
					throw new InvalidOperationException("Already connected to the server.");
				case FtpState.Sending:
					if (original != FtpState.Ready && original != FtpState.Processing)
						throw new InvalidOperationException("Cannot send command to the server because the response for previous one was not received.");
					break;
			}
			_state = state;

			OnStateChanged(original, state);
		}

		private void CheckConnection()
		{
			if (!_connected)
			{
				throw new InvalidOperationException("Not connected to the server.");
			}
		}

		/// <summary>
		/// Finalizes this instance of the Ftp class.
		/// </summary>
		~Ftp()
		{
			Dispose(false);
		}

		/// <summary>
		/// Frees resources associated with this object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Frees resources associated with this object.
		/// </summary>
		/// <param name="disposing">true to release managed resources as well.</param>
		protected virtual void Dispose(bool disposing)
		{
			// The state is set to Disposed under the lock first, so operations waiting in
			// LockForOperation or CreateAsyncOperationInstance fail instead of starting.
			lock (_instanceLock)
			{
				if (_state != FtpState.Disposed)
				{
					FtpState oldState = _state;

					_state = FtpState.Disposed;
					// Events are raised only on an explicit Dispose, never from the finalizer
					// thread.
					if (disposing)
					{
						OnStateChanged(oldState, FtpState.Disposed);
					}
				}
			}

			if (disposing)
			{
				DisposeResources(ResourceDisposalMode.AbortOperation);
			}
			else
			{
				// The finalizer must not touch other finalizable objects, so it only clears
				// fields.
				ResetObjectToInitialState();
			}
		}

		/// <summary>
		/// Disposes resources associated with an <see cref="Ftp"/> instance.
		/// </summary>
		/// <param name="resourceDisposalMode">The mode of resource disposal.</param>
		private void DisposeResources(ResourceDisposalMode resourceDisposalMode) {

			var dataStreamListener = _dataStreamListener;
			if (dataStreamListener != null)
				dataStreamListener.Dispose();
			var dataStreamBlocker = _dataStreamBlocker;
			if (dataStreamBlocker != null)
				dataStreamBlocker.Dispose(resourceDisposalMode);

			//set the state
			SetTransferState(FtpTransferState.None, -1, null, null);
			// After Dispose the state stays Disposed. Calling SetState from Disposed would throw
			// ObjectDisposedException.
			if (_state == FtpState.Disposed)
				return;

			SetState(FtpState.Disconnected);

			//free resources
			ResetObjectToInitialState();
		}

		/// <summary>
		/// Clears all possible internal buffers and properties,
		/// but doesn't dispose them to allow their reuse.
		/// </summary>
		void ResetObjectToInitialState() {
			lock (_instanceLock) {
				_dataStreamListener = null;

				// reset async
				_asyncResult = null;
				_asyncContext = null;

				// reset locks
				_operationInProgress = false;
				_abortPending = false;

				// reset tickcount
				_lastSyncTickCount = 0;

				_connected = false;
				_isLoggedIn = false;
				_serverCertificate = null;
				_checkingServerCertificate = false;

				// reset features
				_serverExtensions = (FtpExtensions)0;
				_listItemCount = -1;

				// reset transfer parameters
				_serverTransferMode = FtpTransferMode.Stream;

				_preserveDataChannelState = false;
				_SSLConnectionInfo = null;
				_directoryListingParser = null;
				_baseDirectory = null;
				_sendingFTPCommandIndex = 0;
				_lastResponseCode = 0;
				_sendingFTPCommandKind = SendingFTPCommandKind.NoCommand;
				_pendingResponseCount = 0;
				_passiveModeSupport = SupportState.Unknown;
				_extendedPassiveModeSupport = SupportState.Unknown;
				_passive = true;
				_timeZoneOffset = null;

				// reset login
				ServerName = null;
				ServerPort = 0;
				UserName = null;

				_keepAliveActive = false;
				_loginState = LoginState.None;
				_baseEncoding = null;
				_isUtf8Enabled = false;
				_owner = null;
				_sslMode = SslMode.None;
				_lastResponse = null;
				_dataStreamAsyncResult = null;
			}
		}

		#region aborting

		/// <exclude/>
		internal void ThrowIfAborting()
		{
			if (_abortPending)
			{
				throw new FtpException("The operation was aborted.", FtpExceptionStatus.OperationAborted);
			}
		}

		/// <exclude/>
		internal int ResetTimeout()
		{
			// While an abort is pending the timestamp is frozen, so the abort timeout counts from
			// the last activity before the abort.
			if (!_abortPending)
				_lastSyncTickCount = Environment.TickCount;

			return _lastSyncTickCount;
		}

		/// <exclude/>
		internal void CheckTimeout()
		{
			lock (_instanceLock)
			{
				int delta = Environment.TickCount - _lastSyncTickCount;

				// Async operations are exempt from the command timeout unless
				// TimeoutAsynchronousMethods is set. A timeout of 0 or less disables the check.
				if (_asyncResult == null || CurrentSettings.TimeoutAsynchronousMethods)
				{
					if (_commandTimeout > 0 && delta > _commandTimeout)
					{
						WriteToLog(LogLevel.Info, "Info", "Timing out.");
						throw new FtpException("Timeout exceeded.", FtpExceptionStatus.Timeout);
					}
				}

				// The abort timeout applies even when the command timeout is off, so a stuck abort
				// still ends.
				if (_abortPending && _abortTimeout > 0 && delta > _abortTimeout)
				{
					WriteToLog(LogLevel.Info, "Info", "Timing out because of an abort method.");
					throw new FtpException("Abort timeout exceeded.", FtpExceptionStatus.OperationAborted) { isAbortOperation = true };
				}
			}
		}

		#endregion

		#region Exception

		private void ThrowIfDisposedDuringOperation(Exception exception)
		{
			LogLevel logLevel = logWriteHelper.Level;
			if (logLevel <= LogLevel.Error)
			{
				WriteToLog(LogLevel.Error, "Info", exception.ToString());
			}
			// An operation that failed because the session was disposed under it gets its error
			// wrapped. An ObjectDisposedException passes through unchanged.
			if (_state == FtpState.Disposed && !(exception is ObjectDisposedException))
			{
				throw new FtpException("Ftp object was disposed while an operation was in progress.", exception, FtpExceptionStatus.OperationFailure);
			}
		}

		#endregion

		#region BatchTransferProgress

		private Rebex.IO.LinkProcessingMode ThrowIfInvalidLinksOptions(FtpBatchTransferOptions options)
		{
			bool skipLinks = (options & FtpBatchTransferOptions.SkipLinks) == FtpBatchTransferOptions.SkipLinks;
			bool throwOnLinks = (options & FtpBatchTransferOptions.ThrowExceptionOnLinks) ==
				FtpBatchTransferOptions.ThrowExceptionOnLinks;

			// The two link options exclude each other. When neither is set, links are followed.
			if (skipLinks && throwOnLinks)
				throw new ArgumentException("Cannot set both SkipLinks and ThrowExceptionOnLinks.", "transferOptions");

			if (skipLinks)
				return Rebex.IO.LinkProcessingMode.SkipLinks;

			if (throwOnLinks)
				return Rebex.IO.LinkProcessingMode.ThrowExceptionOnLinks;

			return Rebex.IO.LinkProcessingMode.FollowLinks;
		}

		#endregion

		private char[] ExpectedRemoteDirectoryPathSeparators()
		{
			if (CurrentSettings.BackslashIsRemoteDirectorySeparator)
			{
				// The backslash is accepted as a separator only when the setting allows it, since
				// it is otherwise a legal character in remote names.
				return new[] { '/', '\\' };
			}
			else
			{
				return new[] { '/' };
			}
		}

		//
		// Async methods support
		//
		private static IAsyncResult CreateAsyncOperation(bool isNonSessionOperation, Ftp network, FtpAsyncCode code, AsyncCallback callback, object state, params object[] parameters)
		{
			// Without a session, the operation runs on its own result with no session lock to
			// take.
			if (network != null)
			{
				return network.CreateAsyncOperationInstance(isNonSessionOperation, code, callback, state, parameters);
			}
			else
			{
				FtpAsyncResult rslt = new FtpAsyncResult
					(isNonSessionOperation, new FtpAsyncResult.AsyncFlowHandler(InvokeSyncMethodCore), null, code, null, callback, state, parameters);
				rslt.StartAsyncOperation();
				return rslt;
			}
		}

		private IAsyncResult CreateAsyncOperationInstance(bool isNonSessionOperation, FtpAsyncCode code, AsyncCallback callback, object state, params object[] parameters)
		{
			while (true)
			{
				bool locked = false;
				try
				{
					Monitor.Enter(_instanceLock, ref locked);
					if (_state == FtpState.Disposed)
						throw new ObjectDisposedException(_objectName, "Ftp object was disposed.");

					if (CanStartOperation())
						break;
				}
				finally
				{
					if (locked)
					{
						Monitor.Exit(_instanceLock);
					}
				}

				// busy loop
				Thread.Sleep(1);
			}

			// The lock is taken a second time to publish the async result. The fields are set
			// before StartAsyncOperation, so the worker thread sees itself as the owner in
			// CanStartOperation.
			bool locked2 = false;
			try
			{
				Monitor.Enter(_instanceLock, ref locked2);
				try
				{
					this._asyncResult = new FtpAsyncResult(isNonSessionOperation, new FtpAsyncResult.AsyncFlowHandler(InvokeSyncMethodCore), this, code, null, callback, state, parameters);
					_asyncContext = ContextCapture.Capture();
					_operationInProgress = true;
					_asyncResult.StartAsyncOperation();

					return _asyncResult;
				}
				catch
				{
					// If start-up fails, all three fields are cleared so the session is not left
					// locked by an operation that never ran.
					_asyncResult = null;
					_asyncContext = null;
					_operationInProgress = false;
					throw;
				}
			}
			finally
			{
				if (locked2)
				{
					Monitor.Exit(_instanceLock);
				}
			}
		}
	}
}
