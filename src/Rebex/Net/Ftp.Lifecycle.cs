/*
 * Handles the Ftp session's event raising, operation locking, state transitions, timeouts and
 * disposal. Each event has a private On method that calls the specific handler and then its
 * generic counterpart. An internal trigger returns early when a flag is false and otherwise hands
 * the On method to RaiseEvent or RaiseEventAndWait. An operation claims the session through cchyx
 * or CreateAsyncOperationInstance, which poll under sessionLock until CanStartOperation allows it,
 * and lxfrd releases it. suxxb enforces the allowed state transitions. Dispose marks the object
 * Disposed under sessionLock before tearing down resources, so operations still waiting fail
 * instead of starting.
 */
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
			if (hhgts)
				BatchTransferProgress(this, e);
		}

		#endregion

		/// <summary>
		/// Raises a batch progress event whose inner transfer args carry state None and zero byte
		/// counts. It returns before building any event args when hhgts is false.
		/// </summary>
		internal void lvlcc(FtpBatchTransferOperation operation, iifoc transferDirection)
		{
			if (!hhgts)
				return;

			RaiseEvent<FtpBatchTransferProgressEventArgs>(OnBatchTransferProgress,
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
			// The delegate is copied to a local before the null check, so an unsubscribe on
			// another thread between the check and the call cannot leave a null to invoke.
			EventHandler<SslCertificateValidationEventArgs> handler = ValidatingCertificate;
			if (handler != null)
				handler(this, e);
		}

		void ICertificateEventSource.RaiseCertificateReceived(SslCertificateValidationEventArgs e)
		{
			// The certificate event is raised only when bfsjl, read through the djfhz view of this
			// object, is true. Like list items and problems it goes through RaiseEventAndWait,
			// while the progress and traversing events use RaiseEvent.
			if (!((djfhz)this).bfsjl)
				return;

			RaiseEventAndWait<SslCertificateValidationEventArgs>(OnCertificateReceived, e);
		}

		#endregion

		#region OnListItemReceived

		private void OnListItemReceived(FtpListItemReceivedEventArgs e)
		{
			EventHandler<FtpListItemReceivedEventArgs> handler = ListItemReceived;
			if (handler != null)
				handler(this, e);

			// The generic handler runs after the specific ListItemReceived handler, with the same
			// args instance.
			if (genericListItemReceived != null)
				genericListItemReceived(this, e);
		}

		internal void TriggerListItemReceived(FtpListItemReceivedEventArgs e)
		{
			if (!HasListItemReceivedHandlers)
				return;

			RaiseEventAndWait<FtpListItemReceivedEventArgs>(OnListItemReceived, e);
		}

		#endregion

		#region OnProblemDetected

		private void OnProblemDetected(FtpProblemDetectedEventArgs e)
		{
			EventHandler<FtpProblemDetectedEventArgs> handler = ProblemDetected;
			if (handler != null)
				handler(this, e);

			if (genericProblemDetected != null)
				genericProblemDetected(this, e);
		}

		internal void yswhw(FtpProblemDetectedEventArgs e)
		{
			if (!pipao)
				return;

			RaiseEventAndWait<FtpProblemDetectedEventArgs>(OnProblemDetected, e);
		}

		#endregion

		#region OnTraversing

		private void OnTraversing(FtpTraversingEventArgs args)
		{
			if (Traversing != null)
				Traversing(this, args);

			if (genericTraversing != null)
				genericTraversing(this, args);
		}

		/// <summary>
		/// This overload builds the args and routes them through stxvy, so the djavn check still
		/// applies.
		/// </summary>
		private void OnTraversing(Rebex.IO.TraversingState state, iifoc transferDirection)
		{
			stxvy(new FtpTraversingEventArgs(state, transferDirection));
		}

		internal void stxvy(FtpTraversingEventArgs args)
		{
			if (!djavn)
				return;

			RaiseEvent<FtpTraversingEventArgs>(OnTraversing, args);
		}

		#endregion

		#region OnBytesTransferred

		/// <summary>
		/// Throttles progress reports to at most one per 100 ms unless forceReport is set, and
		/// keeps a smoothed speed in bytes per second. The first measurement, taken while speed is
		/// 0, stores -1 and is discarded; the next one seeds speed. After that each new sample gets
		/// weight 1/8. For example, with speed 8000 and a sample of 16000, the result is
		/// (8000*7+16000)/8 = 9000.
		/// </summary>
		private void UpdateTransferProgress(bool forceReport, long position, iifoc transferDirection, ref long numReported,
			ref long speed, ref int syncTickCount)
		{
			if (!ShouldReportProgress(transferDirection))
				return;

			// When delta is zero or negative, the timing block is skipped and the report below is
			// still raised with that delta.
			int delta = (int)(position - numReported);
			if (delta > 0)
			{
				var tick = Environment.TickCount;
				var elapsed = tick - syncTickCount;
				if (elapsed >= 100)
				{
					syncTickCount = tick;
					numReported = position;

					// The long cast keeps delta*1000 from overflowing int. For example, 50000
					// bytes in 200 ms gives 250000 bytes per second.
					var current = (long)delta * 1000 / elapsed;
					if (speed <= 0)
					{
						if (speed == 0)
							current = -1;
						speed = current;
					}
					else
					{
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

			// A speed that is not yet positive (0 or the -1 marker) is reported as 0.
			RaiseTransferProgress(ztipr, forceReport, transferDirection.jjmob, transferDirection.ltboq,
				transferDirection.hkyty, position, delta, speed > 0 ? speed : 0);

			// The per-transfer fields on transferDirection are updated only for non-listing
			// actions that moved bytes. The byte count reported is capped at hkyty: with position
			// 1100 and hkyty 1000, 1000 is reported.
			if (ftgic &&
				transferDirection.yprtt != TransferAction.Listing && delta > 0)
			{
				if (speed > 0)
					transferDirection.rphnl = speed;
				transferDirection.wvsqc = position;
				transferDirection.dsixz += delta;

				long bytesTransferred = position;
				if (transferDirection.wvsqc > transferDirection.hkyty)
					bytesTransferred = transferDirection.hkyty;

				OnTransferProgressChanged(Rebex.IO.TransferProgressState.DataBlockProcessed, transferDirection, bytesTransferred, delta);
			}
		}

		private void OnTransferProgressChanged(FtpTransferProgressChangedEventArgs e)
		{
			var handler = TransferProgressChanged;
			if (handler != null)
				handler(this, e);

			if (genericTransferProgressChanged != null)
				genericTransferProgressChanged(this, e);
		}

		internal void fplgd(FtpTransferProgressChangedEventArgs e)
		{
			if (!ftgic)
				return;

			RaiseEvent<FtpTransferProgressChangedEventArgs>(OnTransferProgressChanged, e);
		}

		#endregion

		#region OnTransferProgressChanged

		/// <summary>
		/// Reports the last stored position wvsqc as the byte count, with a last block size of 0.
		/// </summary>
		private void OnTransferProgressChanged(Rebex.IO.TransferProgressState state, iifoc transferDirection)
		{
			OnTransferProgressChanged(state, transferDirection, transferDirection.wvsqc, 0);
		}

		private void OnTransferProgressChanged(Rebex.IO.TransferProgressState state, iifoc transferDirection,
			long numOperationBytes, int lastBlockSize)
		{
			fplgd(new FtpTransferProgressChangedEventArgs(state, transferDirection,
				numOperationBytes, lastBlockSize));
		}

		#endregion

		#region OnDeleteProgressChanged

		private void OnDeleteProgressChanged(FtpDeleteProgressChangedEventArgs e)
		{
			var handler = DeleteProgressChanged;
			if (handler != null)
				handler(this, e);

			if (genericDeleteProgressChanged != null)
				genericDeleteProgressChanged(this, e);
		}

		private void OnDeleteProgressChanged(Rebex.IO.DeleteProgressState state, iifoc transferDirection)
		{
			aqker(new FtpDeleteProgressChangedEventArgs(state, transferDirection));
		}

		internal void aqker(FtpDeleteProgressChangedEventArgs e)
		{
			if (!ercsa)
				return;

			RaiseEvent<FtpDeleteProgressChangedEventArgs>(OnDeleteProgressChanged, e);
		}

		#endregion

		#region OnCommandSent

		/// <summary>
		/// Logs the command through betvz only when a LogWriter is set. CommandSent is raised only
		/// when it has subscribers, so no args object is built otherwise.
		/// </summary>
		private void fypad(string command)
		{
			var logWriter = LogWriter;
			if (logWriter != null)
				betvz(LogLevel.Info, "Command", command);

			if (CommandSent != null)
				RaiseEvent<FtpCommandSentEventArgs>(OnCommandSent, new FtpCommandSentEventArgs(command));
		}

		/// <summary>
		/// Response counterpart of fypad. It logs through betvz and raises ResponseRead only when
		/// there are subscribers.
		/// </summary>
		internal void wcxmo(string response)
		{
			var logWriter = LogWriter;
			if (logWriter != null)
				betvz(LogLevel.Info, "Response", response);

			if (ResponseRead != null)
				RaiseEvent<FtpResponseReadEventArgs>(OnResponseRead, new FtpResponseReadEventArgs(response));
		}

		#endregion

		internal object AsyncState
		{
			// Returns null when no asynchronous operation is running.
			get { return asyncOperation == null ? null : ((IAsyncResult)asyncOperation).AsyncState; }
		}

		internal System.Text.Encoding kqsau = EncodingTools.Default;

		#region TlsDebug

		/// <summary>
		/// Both values are milliseconds read by rywgo: kwdjg is the general inactivity timeout and
		/// mjktl is the timeout after an abort. A value of zero or less turns that check off.
		/// </summary>
		internal int kwdjg = 60 * 1000;
		internal int mjktl = 3 * 1000;
		internal FtpProxy vvxrk = new FtpProxy();

		/// <summary>
		/// Guards operationInProgress, smrre, the async fields and the state changes made by cchyx,
		/// lxfrd, gvvee, Dispose and ResetObjectToInitialState.
		/// </summary>
		internal object sessionLock = new object();
		internal FtpExtensions fsfie = (FtpExtensions)1535;
		internal bool dryin = true;
		internal int _dataChannelBufferSize = 16384;
		internal PortRange fgsrg = PortRange.Any;
		internal IPAddress nwcfk = IPAddress.None;
		internal byte[] _localDataChannelCertificateFingerprint = new byte[0x10000];

		internal bool _isEnabled = true;

		internal TlsDebugLevel vaqph = Rebex.Net.TlsDebugLevel.Important;

		/// <summary>
		/// Enables / disables debug output.
		/// </summary>
		/// <include file='Ex.xml' path='ex/m[@name="Debug"]/node()' />
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("TlsDebug event API has been deprecated and will be removed. Use LogWriter instead.", true)]
		public TlsDebugLevel TlsDebugLevel
		{
			// Stores the level and, when jqafv exists, passes the level and the current stykg
			// handlers to it under lock(this).
			set
			{
				lock (this)
				{
					vaqph = value;
					if (jqafv != null)
						jqafv.SetTlsDebug(value, stykg);
					if (jqafv != null)
						jqafv.SetTlsDebug(value, stykg);
				}
			}
			get { return vaqph; }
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
			// Each add and remove updates stykg and passes the new handler list, together with
			// vaqph, to jqafv when it exists.
			add
			{
				lock (this)
				{
					stykg += value;
					if (jqafv != null)
						jqafv.SetTlsDebug(vaqph, stykg);
					if (jqafv != null)
						jqafv.SetTlsDebug(vaqph, stykg);
				}
			}
			remove
			{
				lock (this)
				{
					stykg -= value;
					if (jqafv != null)
						jqafv.SetTlsDebug(vaqph, stykg);
					if (jqafv != null)
						jqafv.SetTlsDebug(vaqph, stykg);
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
			EventHandler<FtpTlsDebugEventArgs> handler = stykg;
			if (handler != null)
				handler(this, e);
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="Ftp"/> class.
		/// </summary>
		public Ftp()
		{
			// Transfer type and mode are set here because ResetObjectToInitialState does not touch
			// modup or tezuf.
			modup = FtpTransferType.Binary;
			tezuf = FtpTransferMode.Stream;
			ResetObjectToInitialState();
			Settings = new FtpSettings();
		}

		/// <summary>
		/// Callers hold sessionLock. A running async operation owned by the current thread lets the
		/// call proceed re-entrantly. Otherwise a busy session throws Pending, unless
		/// EnableMultipleBlockingCalls is on, in which case it returns false and the caller waits.
		/// </summary>
		private bool CanStartOperation()
		{
			if (asyncOperation != null)
			{
				if (asyncOperation.Thread == Thread.CurrentThread.ManagedThreadId)
					return true;

				if (!szaru.EnableMultipleBlockingCalls) {
					betvz(LogLevel.Error, "Info", "Another operation is pending.");
					throw new FtpException("Another operation is pending.", FtpExceptionStatus.Pending);
				}

				return false;
			}

			if (!operationInProgress)
				return true;
			
			if (szaru.EnableMultipleBlockingCalls) {
				return false;
			} else {
				betvz(LogLevel.Error, "Info", "Another operation is pending.");
				throw new FtpException("Another operation is pending.", FtpExceptionStatus.Pending);
			}
		}

		/// <summary>
		/// Claims the session for a blocking operation. Each pass takes sessionLock, fails if the
		/// object is disposed, and sets operationInProgress once CanStartOperation allows it. The 1
		/// ms sleep happens after the lock is released, so the current holder can finish.
		/// </summary>
		private void cchyx()
		{
			bool locked;
			while (true)
			{
				locked = false;
				try
				{
					Monitor.Enter(sessionLock, ref locked);
					if (afdft == FtpState.Disposed)
						throw new ObjectDisposedException(ctkqj, "Ftp object was disposed.");

					if (CanStartOperation())
					{
						operationInProgress = true;
						break;
					}
				}
				finally
				{
					if (locked)
					{
						Monitor.Exit(sessionLock);
					}
				}

				// busy loop
				Thread.Sleep(1);
			}
		}

		/// <summary>
		/// Releases a blocking operation's claim and clears the abort flag smrre. It does nothing
		/// while an async operation is registered. An unmatched release throws, except in the
		/// Disconnected or Disposed states, where it is tolerated.
		/// </summary>
		private void lxfrd()
		{
			bool locked = false;
			try
			{
				Monitor.Enter(sessionLock, ref locked);
				if (asyncOperation != null)
					return;

				if (!operationInProgress)
				{
					if (afdft != FtpState.Disconnected && afdft != FtpState.Disposed)
					{
						betvz(LogLevel.Error, "Info", "Ftp object is not locked.");
						throw new InvalidOperationException("Ftp object is not locked.");
					}
				}
				operationInProgress = false;
				smrre = false;
			}
			finally
			{
				if (locked)
				{
					Monitor.Exit(sessionLock);
				}
			}
		}

		/// <summary>
		/// An unchanged state returns without raising anything. The new state is written under
		/// sessionLock, but the progress event is raised after the lock is released, with zero
		/// position, delta and speed.
		/// </summary>
		private void gvvee(FtpTransferState transferState, long length, string localDirectoryPath,
			string remoteDirectoryPath)
		{
			if (ztipr == transferState)
				return;

			bool locked = false;
			try
			{
				Monitor.Enter(sessionLock, ref locked);
				ztipr = transferState;
			}
			finally
			{
				if (locked)
				{
					Monitor.Exit(sessionLock);
				}
			}

			RaiseTransferProgress(ztipr, false, localDirectoryPath, remoteDirectoryPath, length, 0, 0, 0);
		}

		/// <summary>
		/// Setting the current state again is a no-op with no event. From Disconnected, only
		/// Connecting or Disposed are allowed, and from Disposed every change throws. Once
		/// connected, Connecting is rejected, and Sending requires Ready or Processing.
		/// </summary>
		private void suxxb(FtpState state)
		{
			if (afdft == state)
				return;

			FtpState original = afdft;
			if (original == FtpState.Disconnected)
			{
				switch (state)
				{
					case FtpState.Connecting:
					case FtpState.Disposed:
						afdft = state;
						RaiseStateChanged(original, state);
						return;
				}
				throw new InvalidOperationException("Not connected to the server.");
			}

			if (original == FtpState.Disposed)
				throw new ObjectDisposedException(ctkqj);

			switch (state)
			{
				case FtpState.Connecting:
					throw new InvalidOperationException("Already connected to the server.");
				case FtpState.Sending:
					if (original != FtpState.Ready && original != FtpState.Processing)
						throw new InvalidOperationException("Cannot send command to the server because the response for previous one was not received.");
					break;
			}
			afdft = state;

			RaiseStateChanged(original, state);
		}

		/// <summary>
		/// Throws when oijfg is false.
		/// </summary>
		private void yebvg()
		{
			if (!oijfg)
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
			// cchyx or CreateAsyncOperationInstance fail instead of starting.
			lock (sessionLock)
			{
				if (afdft != FtpState.Disposed)
				{
					FtpState oldState = afdft;

					afdft = FtpState.Disposed;
					// StateChanged is raised only on the Dispose path, not from the finalizer.
					if (disposing)
					{
						RaiseStateChanged(oldState, FtpState.Disposed);
					}
				}
			}

			if (disposing)
			{
				DisposeResources(ResourceDisposalMode.AbortOperation);
			}
			else
			{
				// The finalizer path only clears fields and does not dispose jqafv.
				ResetObjectToInitialState();
			}
		}

		/// <summary>
		/// Disposes resources associated with an <see cref="Ftp"/> instance.
		/// </summary>
		/// <param name="resourceDisposalMode">The mode of resource disposal.</param>
		private void DisposeResources(ResourceDisposalMode resourceDisposalMode) {

			// jqafv is disposed and then gxirs is called on the same reference with qptlm.ecazt.
			var dataStreamListener = jqafv;
			if (dataStreamListener != null)
				dataStreamListener.Dispose();
			var dataStreamBlocker = jqafv;
			if (dataStreamBlocker != null)
				dataStreamBlocker.gxirs(qptlm.ecazt);

			//set the state
			gvvee(FtpTransferState.None, -1, null, null);
			// After Dispose the state stays Disposed. Calling suxxb from Disposed would throw
			// ObjectDisposedException, so the connection is closed here first.
			if (afdft == FtpState.Disposed)
			{
				// This early return also skips ResetObjectToInitialState, so the session fields
				// keep their values.
				ltgyk(qptlm.ecazt);
				return;
			}

			suxxb(FtpState.Disconnected);

			//free resources
			ResetObjectToInitialState();
		}

		/// <summary>
		/// Clears all possible internal buffers and properties,
		/// but doesn't dispose them to allow their reuse.
		/// </summary>
		void ResetObjectToInitialState() {
			// Fields are cleared under sessionLock so a concurrent cchyx sees a consistent idle
			// session.
			lock (sessionLock) {
				jqafv = null;

				// reset async
				asyncOperation = null;
				asyncCallerContext = null;

				// reset locks
				operationInProgress = false;
				smrre = false;

				// reset tickcount
				xnsoo = 0;

				oijfg = false;
				scyym = false;

				// reset features
				lwjzz = (FtpExtensions)0;

				// reset transfer parameters
				voshe = FtpTransferMode.Stream;

				qmgzs = null;

				sfapr = 0;
				zziqv = true;

				// reset login
				ServerName = null;
				ServerPort = 0;
				UserName = null;

				vbfcy = false;
				gpdef = SslMode.None;
			}
		}

		#region aborting

		/// <exclude/>
		internal void drqcr()
		{
			// Long-running code polls this to stop with OperationAborted once smrre is set.
			if (smrre)
			{
				throw new FtpException("The operation was aborted.", FtpExceptionStatus.OperationAborted);
			}
		}

		/// <exclude/>
		internal int yxgjh()
		{
			// While an abort is pending the timestamp is frozen, so rywgo's delta keeps growing
			// toward mjktl.
			if (!smrre)
				xnsoo = Environment.TickCount;

			return xnsoo;
		}

		/// <exclude/>
		internal void rywgo()
		{
			lock (sessionLock)
			{
				// For example, with kwdjg at 60000 and 60001 ms since xnsoo, Timeout is thrown for
				// a blocking call. Async operations are timed only when TimeoutAsynchronousMethods
				// is set.
				int delta = Environment.TickCount - xnsoo;

				if (asyncOperation == null || szaru.TimeoutAsynchronousMethods)
				{
					if (kwdjg > 0 && delta > kwdjg)
					{
						betvz(LogLevel.Info, "Info", "Timing out.");
						throw new FtpException("Timeout exceeded.", FtpExceptionStatus.Timeout);
					}
				}

				// After an abort, exceeding mjktl throws OperationAborted with zhmsf set to true.
				if (smrre && mjktl > 0 && delta > mjktl)
				{
					betvz(LogLevel.Info, "Info", "Timing out because of an abort method.");
					throw new FtpException("Abort timeout exceeded.", FtpExceptionStatus.OperationAborted) { zhmsf = true };
				}
			}
		}

		#endregion

		#region Exception

		private void jbdld(Exception exception)
		{
			// The level is Off when ihjhn is null. When the object was disposed mid-operation, any
			// exception other than ObjectDisposedException is rethrown wrapped as
			// OperationFailure; otherwise the method returns and the caller keeps handling the
			// exception.
			LogLevel logLevel = ihjhn == null ? LogLevel.Off : ihjhn.Level;
			if (logLevel <= LogLevel.Error)
			{
				betvz(LogLevel.Error, "Info", exception.ToString());
			}
			if (afdft == FtpState.Disposed && !(exception is ObjectDisposedException))
			{
				throw new FtpException("Ftp object was disposed while an operation was in progress.", exception, FtpExceptionStatus.OperationFailure);
			}
		}

		#endregion

		#region BatchTransferProgress

		private Rebex.IO.LinkProcessingMode yblrm(FtpBatchTransferOptions options)
		{
			bool skipLinks = (options & FtpBatchTransferOptions.SkipLinks) == FtpBatchTransferOptions.SkipLinks;
			bool throwOnLinks = (options & FtpBatchTransferOptions.ThrowExceptionOnLinks) ==
				FtpBatchTransferOptions.ThrowExceptionOnLinks;

			// The two link options exclude each other. With neither flag set, links are followed.
			if (skipLinks && throwOnLinks)
				throw new ArgumentException("Cannot set both SkipLinks and ThrowExceptionOnLinks.", "transferOptions");

			if (skipLinks)
				return Rebex.IO.LinkProcessingMode.SkipLinks;

			if (throwOnLinks)
				return Rebex.IO.LinkProcessingMode.ThrowExceptionOnLinks;

			return Rebex.IO.LinkProcessingMode.FollowLinks;
		}

		#endregion

		private char[] rrghc()
		{
			// A new array is returned on each call.
			if (szaru.BackslashIsRemoteDirectorySeparator)
			{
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
		private static IAsyncResult rxspb(bool isNonSessionOperation, Ftp network, bme code, AsyncCallback callback, object state, params object[] parameters)
		{
			// With a session, the operation goes through the instance's locking. Without one, an
			// ihbta with a null owner is created and started at once, with no session claim.
			if (network != null)
			{
				return network.CreateAsyncOperationInstance(isNonSessionOperation, code, callback, state, parameters);
			}
			else
			{
				ihbta rslt = new ihbta
					(isNonSessionOperation, new ihbta.AsyncFlowHandler(InvokeOperation), null, code, null, callback, state, parameters);
				rslt.StartAsyncOperation();
				return rslt;
			}
		}

		/// <summary>
		/// Uses the same wait loop as cchyx. Between the two lock sections, operationInProgress is
		/// already true, so other callers keep waiting. The caller's SynchronizationContext is
		/// captured when the operation is created.
		/// </summary>
		private IAsyncResult CreateAsyncOperationInstance(bool isNonSessionOperation, bme code, AsyncCallback callback, object state, params object[] parameters)
		{
			while (true)
			{
				bool locked = false;
				try
				{
					Monitor.Enter(sessionLock, ref locked);
					if (afdft == FtpState.Disposed)
						throw new ObjectDisposedException(ctkqj, "Ftp object was disposed.");

					if (CanStartOperation())
					{
						operationInProgress = true;
						break;
					}
				}
				finally
				{
					if (locked)
					{
						Monitor.Exit(sessionLock);
					}
				}

				// busy loop
				Thread.Sleep(1);
			}

			bool locked2 = false;
			try
			{
				Monitor.Enter(sessionLock, ref locked2);
				try
				{
					this.asyncOperation = new ihbta(isNonSessionOperation, new ihbta.AsyncFlowHandler(InvokeOperation), this, code, null, callback, state, parameters);
					asyncCallerContext = SynchronizationContext.Current;
					operationInProgress = true;
					asyncOperation.StartAsyncOperation();

					return asyncOperation;
				}
				catch
				{
					// If creating or starting the operation fails, the claim is undone so the
					// session is not left busy.
					asyncOperation = null;
					asyncCallerContext = null;
					operationInProgress = false;
					throw;
				}
			}
			finally
			{
				if (locked2)
				{
					Monitor.Exit(sessionLock);
				}
			}
		}
	}
}
