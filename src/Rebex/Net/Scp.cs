/*
 * Implements an SCP client on top of an SSH session. Connect opens a socket through the configured
 * socket factory or proxy and negotiates an ScpSshSession, and Login then authenticates it;
 * alternatively, Bind attaches a session that is already authenticated and that this class never
 * closes. Each transfer starts its own exec channel running remote scp in -t (write to server) or
 * -f (read from server) mode, then exchanges SCP records on it, acknowledging with Success
 * messages. Session, state and the connecting/authenticating/authenticated flags are mostly
 * changed under _syncRoot, and transfers need a finished login. The Begin/End and Task methods
 * pack arguments into arrays that InvokeOperation unpacks by position, and an OperationState among
 * them routes events through a dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rebex;
using draralor;

namespace Rebex.Net
{
    /// <summary>
    /// Provides access to an SCP ('Secure copy') server over an SSH session.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Before data transfers can commence, a secure connection must be
    /// established by the <see cref="Connect(String)"/> and <see cref="Login(String, String)"/> methods,
    /// or an already authenticated <see cref="SshSession"/> must be attached by <see cref="Bind"/>.
    /// </para>
    /// <para>
    /// To close the connection and release resources, call <see cref="Dispose()"/>.
    /// </para>
    /// </remarks>
    public class Scp : NetworkSession, IDisposable
    {
        #region fields
        /// <summary>
        /// Default SSH port.
        /// </summary>
        public const int DefaultPort = 22;

        /// <summary>
        /// Name used for the ObjectDisposedException thrown by CheckDisposed, in the connect log
        /// line and, together with InstanceId, in ToString.
        /// </summary>
        internal const string ClassName = "Scp";

        /// <summary>
        /// Permission strings in the octal form carried by SCP directory and file records;
        /// DoCreateDirectory sends DefaultDirectoryPermissions in the one Directory record it
        /// writes.
        /// </summary>
        internal const string DefaultFilePermissions = "0644";
        internal const string DefaultDirectoryPermissions = "0755";

        // a remote path containing any of these characters is enclosed in quotes
        private static readonly char[] QuotedPathChars =
            new char[]
            {
                '<', '>', '(', ')', '|', '[', ']', '^',
                '#', '%', '&', '!', '@', ':', '+', '=', '{', '}', '\'', '~'
            };

        // characters the remote shell would expand even inside double quotes
        private static readonly char[] ShellExpansionChars =
            new char[] { ';', '$', '`' };

        /// <summary>
        /// CheckRemotePath rejects a remote path that holds any character listed here: the control
        /// characters U+0000 through U+001F and the backslash. The forward slash is allowed because
        /// remote paths use it as their separator.
        /// </summary>
        private static readonly char[] RemotePathIllegalChars =
            new char[]
            {
                '\0', '\x0001', '\x0002', '\x0003', '\x0004', '\x0005', '\x0006', '\a', '\b',
                '\t', '\n', '\v', '\f', '\r', '\x000E', '\x000F', '\x0010', '\x0011', '\x0012', '\x0013',
                '\x0014', '\x0015', '\x0016', '\x0017', '\x0018', '\x0019', '\x001A', '\x001B', '\x001C',
                '\x001D', '\x001E', '\x001F', '\\'
            };

        /// <summary>
        /// Same set as RemotePathIllegalChars plus '/'. DoDownload tests each name in a server
        /// record against it, so a name received from the server can contain neither '/' nor '\'
        /// before it is joined onto the local and remote base paths.
        /// </summary>
        private static readonly char[] RemoteFileNameIllegalChars =
            new char[]
            {
                '\0', '\x0001', '\x0002', '\x0003', '\x0004', '\x0005', '\x0006', '\a', '\b',
                '\t', '\n', '\v', '\f', '\r', '\x000E', '\x000F', '\x0010', '\x0011', '\x0012', '\x0013',
                '\x0014', '\x0015', '\x0016', '\x0017', '\x0018', '\x0019', '\x001A', '\x001B', '\x001C',
                '\x001D', '\x001E', '\x001F', '\\', '/'
            };

        /// <summary>
        /// Local-side counterparts taken from vcxwq. CheckLocalPath tests whole local paths against
        /// the first one. DoDownload tests each received name against the second one before the
        /// name becomes part of a local file or directory path.
        /// </summary>
        private static readonly char[] LocalPathIllegalChars = vcxwq.ytoun();
        private static readonly char[] LocalFileNameIllegalChars = vcxwq.piagq();

        /// <summary>
        /// Current settings object, replaced wholesale by the Settings setter. GenerateSshOptions
        /// is called again for each connect attempt, for each login and for each SCP channel, so
        /// option changes made after Connect still reach the session. SshParameters is read only
        /// when Connect is given no parameters of its own.
        /// </summary>
        private ScpSettings _settings;
        /// <summary>
        /// Socket factory for the next Connect. It holds either a Proxy created on the first read
        /// of the Proxy property or any ISocketFactory passed to SetSocketFactory; whichever was
        /// assigned last wins. DoConnect hands it to SocketFactoryTools.GetFactory together with
        /// the log writer.
        /// </summary>
        private ISocketFactory _proxy;

        /// <summary>
        /// Lifecycle state exposed by State. Once it is Disposed it never changes back, because
        /// ShutDown moves to Disconnected only when the state is not Disposed.
        /// </summary>
        private ScpState _state;

        /// <summary>
        /// Guard flags for the connect and login phases. Each is set under _syncRoot before the
        /// slow network work and cleared in a finally block. A second Connect or Login started
        /// meanwhile therefore fails at once with InvalidOperationException. CheckConnected refuses
        /// transfers while _authenticating is true.
        /// </summary>
        private bool _connecting;
        private bool _authenticating;
        private bool _authenticated;

        /// <summary>
        /// _session is non-null from a completed DoConnect or Bind until Cleanup runs, and
        /// IsConnected reports exactly that. _ourSession is true only for sessions created by
        /// DoConnect, and only those are disconnected and disposed by ShutDown and Dispose; a
        /// session attached by Bind is merely dropped.
        /// </summary>
        private SshSession _session;
        private bool _ourSession;

        /// <summary>
        /// Encoding for the scp command line sent by RequestExec in StartScp, so it decides how
        /// non-ASCII characters in remote paths reach the server.
        /// </summary>
        private System.Text.Encoding _encoding = EncodingTools.Default;
        /// <summary>
        /// Milliseconds, applied to each new socket and session and pushed to the live session when
        /// Timeout changes. The Timeout setter stores int.MaxValue for -1 and 0, and the getter
        /// reports that value as -1.
        /// </summary>
        private int _timeout = 60000;
        /// <summary>
        /// Lock for the session reference and flags. Transfers hold it only while checking state
        /// and starting their channel, so file data moves outside it. DoDisconnect, however, holds
        /// it through the whole ShutDown.
        /// </summary>
        private readonly object _syncRoot = new object();
        #endregion

        #region events
        /// <summary>
        /// Occurs when a banner message was received from the SSH server.
        /// </summary>
        public event EventHandler<SshMessageEventArgs> BannerReceived;

        /// <summary>
        /// Occurs during connecting, after the server public key fingerprint has been computed.
        /// If no handler is registered, the server key is accepted.
        /// </summary>
        public event EventHandler<SshFingerprintEventArgs> FingerprintCheck;

        /// <summary>
        /// Occurs when the server requests authentication information from the client.
        /// </summary>
        public event EventHandler<SshAuthenticationRequestEventArgs> AuthenticationRequest;

        /// <summary>
        /// Occurs when a file transfer progress has been updated.
        /// </summary>
        public event EventHandler<ScpTransferProgressEventArgs> TransferProgress;

        /// <summary>
        /// Occurs when a batch transfer progress has been updated.
        /// </summary>
        public event EventHandler<ScpBatchTransferProgressEventArgs> BatchTransferProgress;

        /// <summary>
        /// Delivers an event either inline or through the dispatcher stored in the OperationState.
        /// Delivery is inline when there is no state (synchronous calls pass null), when the
        /// dispatcher is unset (EndInvoke clears it) or when RaiseEventsFromCurrentThread is on.
        /// Otherwise the dispatcher's dtjeu receives the handler and its arguments. Banner and
        /// progress events use this path.
        /// </summary>
        private void PostEvent<T>(Action<T> handler, T args, OperationState state)
        {
            if (state == null || state.Dispatcher == null || _settings.RaiseEventsFromCurrentThread)
            {
                handler(args);
                return;
            }

            state.Dispatcher.dtjeu<T>(handler, args);
        }

        /// <summary>
        /// Makes the same choice between inline and dispatched delivery as PostEvent, but hands
        /// dispatched calls to the dispatcher's ufsrq. Fingerprint checks and authentication
        /// requests go this way, and their handlers fill in fields of the event arguments such as
        /// Accept.
        /// </summary>
        private void SendEvent<T>(Action<T> handler, T args, OperationState state)
        {
            if (state == null || state.Dispatcher == null || _settings.RaiseEventsFromCurrentThread)
            {
                handler(args);
                return;
            }

            state.Dispatcher.ufsrq<T>(handler, args);
        }

        private void RaiseBannerReceived(SshMessageEventArgs e)
        {
            if (BannerReceived != null)
                BannerReceived(this, e);
        }

        /// <summary>
        /// A registered FingerprintCheck handler decides on its own and Accept keeps whatever it
        /// set; without a handler the server key is accepted.
        /// </summary>
        private void RaiseFingerprintCheck(SshFingerprintEventArgs e)
        {
            if (FingerprintCheck != null)
            {
                FingerprintCheck(this, e);
                return;
            }

            e.Accept = true;
        }

        private void RaiseAuthenticationRequest(SshAuthenticationRequestEventArgs e)
        {
            if (AuthenticationRequest != null)
                AuthenticationRequest(this, e);
        }

        /// <summary>
        /// Raises the <see cref="TransferProgress"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnTransferProgress(ScpTransferProgressEventArgs e)
        {
            if (TransferProgress != null)
                TransferProgress(this, e);
        }

        /// <summary>
        /// Builds a TransferProgress argument only when a handler is registered, so a transfer with
        /// no listener allocates nothing per update. The transfer id comes from the OperationState
        /// and is null for synchronous calls, which pass no state. Because delivery goes through
        /// PostEvent, asynchronous calls raise the event on their dispatcher unless
        /// RaiseEventsFromCurrentThread is set.
        /// </summary>
        internal void ReportProgress(ScpTransferState acknowledged, string remotePath,
            string localPath, bool isUploading, long count, int percent, OperationState state)
        {
            if (TransferProgress != null)
            {
                PostEvent<ScpTransferProgressEventArgs>(OnTransferProgress,
                    new ScpTransferProgressEventArgs((state != null) ? state.TransferId : null,
                        acknowledged, remotePath, localPath, isUploading, count, percent), state);
            }
        }

        /// <summary>
        /// Raises the <see cref="BatchTransferProgress"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnBatchTransferProgress(ScpBatchTransferProgressEventArgs e)
        {
            if (BatchTransferProgress != null)
                BatchTransferProgress(this, e);
        }

        /// <summary>
        /// Batch counterpart of ReportProgress: it does nothing without a BatchTransferProgress
        /// handler and otherwise posts through PostEvent. DoDownload passes filesTransferred as
        /// both the processed count and the transferred count. For directory events, and before a
        /// file's size is known, it passes length -1 with DateTime.MinValue.
        /// </summary>
        internal void ReportBatchProgress(ScpTransferState state, ScpBatchTransferOperation operation,
            string remotePath, string localPath, long length, DateTime modified,
            int filesProcessed, int filesTransferred, long bytesTransferred, OperationState operationState)
        {
            if (BatchTransferProgress != null)
            {
                PostEvent<ScpBatchTransferProgressEventArgs>(OnBatchTransferProgress,
                    new ScpBatchTransferProgressEventArgs(state, operation, remotePath, localPath, length, modified,
                        filesProcessed, filesTransferred, bytesTransferred), operationState);
            }
        }

        /// <summary>
        /// Lets other types in the assembly check whether BatchTransferProgress has a handler
        /// before they prepare batch progress data.
        /// </summary>
        internal bool InternalIsBatchTransferProgressRegistered
        {
            get
            {
                return BatchTransferProgress != null;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Scp"/> class.
        /// </summary>
        public Scp()
        {
            // vcxwq.ftdta runs before activation. Activate receives Activation.GetKey, and an
            // ActivationException is rethrown as an ScpException that carries only its message.
            vcxwq.ftdta();

            try
            {
                Activate(Activation.GetKey());
            }
            catch (ActivationException ex)
            {
                throw new ScpException(ex.Message);
            }

            // Starts from a cleared session state; the default settings object is created only
            // after activation has succeeded.
            Cleanup();

            _settings = new ScpSettings();
        }

        /// <summary>
        /// Skips the assignment when the state is unchanged; it takes no lock of its own.
        /// </summary>
        private void SetState(ScpState state)
        {
            if (_state == state)
                return;

            _state = state;
        }

        /// <summary>
        /// Throws ObjectDisposedException named after ClassName once Dispose has marked the state;
        /// CheckSession, CheckConnected and Bind all call it first.
        /// </summary>
        internal void CheckDisposed()
        {
            if (_state == ScpState.Disposed)
                throw new ObjectDisposedException(ClassName);
        }

        /// <summary>
        /// Precondition for members that need a session but not authentication: both login paths
        /// and the Fingerprint, ServerKey, Session and end point properties. It fails when the
        /// instance is disposed or has no session, which is also the case after any failure that
        /// ran ShutDown.
        /// </summary>
        private void CheckSession()
        {
            CheckDisposed();
            if (_session == null)
            {
                throw new InvalidOperationException("Not connected to the server.");
            }
        }

        /// <summary>
        /// Precondition for transfers: the instance is not disposed, a login or Bind has completed,
        /// and no login or Bind is in progress. StartScp and UploadStream call it, so no scp
        /// channel is opened on an unauthenticated session.
        /// </summary>
        private void CheckConnected()
        {
            CheckDisposed();

            if (!_authenticated || _authenticating)
            {
                throw new InvalidOperationException("Not authenticated to the server.");
            }
        }

        #region Dispose pattern
        /// <summary>
        /// Disconnects from the server and releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            // Runs the shared disposal with disposing set, then suppresses the finalizer because
            // its work is already done.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disconnects from the server and releases all resources used by this instance.
        /// </summary>
        /// <param name="disposing"><B>true</B> to release all resources, <B>false</B> to release unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The instance is marked Disposed under the lock first. Later checks then see it, and
            // LogException turns failures of operations still running into an ScpException about
            // disposal.
            lock (_syncRoot)
            {
                if (_state != ScpState.Disposed)
                {
                    _state = ScpState.Disposed;
                }
            }

            // A session is disposed only if this instance created it, and only from Dispose(); the
            // finalizer passes false and leaves the session object alone. A session attached by
            // Bind is never disposed here.
            if (disposing && _ourSession)
            {
                SshSession session = _session;
                if (session != null)
                    session.Dispose();
            }

            // Cleanup then drops the session reference and clears the flags whatever the
            // ownership.
            Cleanup();
        }

        /// <summary>
        /// Common teardown after Disconnect and after failures. For an owned session it optionally
        /// sends a disconnect and then disposes the session; only DoDisconnect asks for the
        /// disconnect, and failure paths pass false. Exceptions from either step are logged and
        /// swallowed, so they never replace the error that led here. The state becomes Disconnected
        /// unless already Disposed, and Cleanup clears the session fields.
        /// </summary>
        private void ShutDown(bool disconnect)
        {
            if (_ourSession)
            {
                try
                {
                    var session = _session;
                    if (session != null)
                    {
                        if (disconnect)
                        {
                            session.Disconnect();
                        }

                        session.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    LogWriteFormat(LogLevel.Error, "Info", "Error while shutting down the SSH session: {0}", new object[] { ex });
                }
            }

            if (_state != ScpState.Disposed)
            {
                SetState(ScpState.Disconnected);
            }

            Cleanup();
        }

        /// <summary>
        /// Logs the SSH error, tears the session down without sending a disconnect, and returns the
        /// wrapped exception for the caller to throw. Because LogException runs first, a disposed
        /// instance throws its disposal ScpException from here instead.
        /// </summary>
        private Exception WrapException(SshException ex)
        {
            LogException(ex);
            ShutDown(false);

            return (new ScpException(ex));
        }

        /// <summary>
        /// Socket failures get the same logging and teardown, then become an ScpException with
        /// SocketError status and a message produced by pdnzi.pgssz.
        /// </summary>
        private Exception WrapException(SocketException ex)
        {
            LogException(ex);
            ShutDown(false);

            return (new ScpException(pdnzi.pgssz(ex), ex, ScpExceptionStatus.SocketError));
        }

        /// <summary>
        /// LogWriter is read once into a local, so a concurrent change cannot make it null between
        /// the level test and the Write call.
        /// </summary>
        internal void LogWriteLine(LogLevel level, string area, string message)
        {
            ILogWriter writer = LogWriter;
            if (writer != null && writer.Level <= level)
                writer.Write(level, typeof(Scp), InstanceId, area, message);
        }

        /// <summary>
        /// Uses the same filter as LogWriteLine, and licmh.cubxy builds the text only after the
        /// filter passes, so skipped messages cost no formatting.
        /// </summary>
        internal void LogWriteFormat(LogLevel level, string area, string format, params object[] args)
        {
            ILogWriter writer = LogWriter;
            if (writer != null && writer.Level <= level)
                writer.Write(level, typeof(Scp), InstanceId, area, licmh.cubxy(format, args));
        }

        /// <summary>
        /// Logs at Error level, then checks for disposal. If Dispose ran while the operation was in
        /// flight, any exception other than ObjectDisposedException is replaced by an ScpException
        /// with OperationFailure status that wraps it. In that case the caller's own throw is never
        /// reached.
        /// </summary>
        private void LogException(Exception ex)
        {
            if (LogWriter != null && LogWriter.Level <= LogLevel.Error)
            {
                LogWriteLine(LogLevel.Error, "Info", ex.ToString());
            }

            if (_state == ScpState.Disposed)
            {
                if (!(ex is ObjectDisposedException))
                {
                    throw new ScpException("Scp object was disposed while an operation was in progress.",
                        ex, ScpExceptionStatus.OperationFailure);
                }
            }
        }
        #endregion

        /// <summary>
        /// Resets the session reference and the guard flags under the lock without closing
        /// anything. ShutDown and Dispose dispose an owned session before calling it, and _state is
        /// left to them.
        /// </summary>
        private void Cleanup()
        {
            lock (_syncRoot)
            {
                _session = null;
                _ourSession = false;
                _connecting = false;
                _authenticating = false;
                _authenticated = false;
            }
        }

        /// <summary>
        /// Closes existing connection and releases all resources used by this instance.
        /// </summary>
        ~Scp()
        {
            // Runs only if Dispose was never called. disposing is false, so the session object is
            // not touched; only the state and the fields are reset.
            Dispose(false);
        }

        #region asynchronous infrastructure
        /// <summary>
        /// Starts an operation on the AsyncResult machinery, with InvokeOperation as the worker.
        /// The first OperationState found among the arguments gets a dispatcher from lvbvn.diwun,
        /// which PostEvent and SendEvent use for events raised during the operation. It is searched
        /// only when an instance is given. If starting fails, the dispatcher is removed again
        /// before the exception propagates.
        /// </summary>
        private static IAsyncResult BeginInvoke(bool abortable, Scp instance, Operation operation, AsyncCallback callback,
            object callerState, params object[] args)
        {
            OperationState state = null;
            if (instance != null)
            {
                foreach (object arg in args)
                {
                    state = arg as OperationState;
                    if (state != null)
                        break;
                }
            }

            if (state != null)
                state.Dispatcher = lvbvn.diwun();

            try
            {
                var result = new AsyncResult(abortable, new AsyncResult.Invoker(InvokeOperation), instance, operation, state, callback, callerState, args);
                result.Start();
                return result;
            }
            catch
            {
                if (state != null)
                    state.Dispatcher = null;
                throw;
            }
        }

        /// <summary>
        /// AsyncResult.Verify checks that the IAsyncResult belongs to this instance and to one of
        /// the allowed operations. The dispatcher is then detached, so events from here on are
        /// delivered inline. Result and exception are returned without throwing. Allowing several
        /// operations lets EndLogin and EndPutFile each serve two Begin variants.
        /// </summary>
        private static object EndInvoke(IAsyncResult asyncResult, Scp instance, string endMethodName, out Exception exception,
            params Enum[] operations)
        {
            AsyncResult result = AsyncResult.Verify(asyncResult, instance, endMethodName, operations);

            if (instance != null)
            {
                OperationState state = result.State as OperationState;
                if (state != null)
                    state.Dispatcher = null;
            }

            exception = result.Exception;

            return result.Result;
        }

        /// <summary>
        /// Throwing overload used by the End methods. An ScpException from the operation is
        /// rethrown as a new ScpException built from it, and any other exception is wrapped with
        /// AsyncError status, so operation failures reach End callers as ScpException.
        /// </summary>
        private static object EndInvoke(IAsyncResult asyncResult, Scp instance, string endMethodName, params Enum[] operations)
        {
            Exception ex;
            object result = EndInvoke(asyncResult, instance, endMethodName, out ex, operations);

            if (ex != null)
            {
                ScpException scpException = ex as ScpException;
                if (scpException != null)
                    throw new ScpException(scpException);

                throw new ScpException("Asynchronous call exception.", ex, ScpExceptionStatus.AsyncError);
            }

            return result;
        }

        private static bool IsAbortable(object instance, Operation operation)
        {
            return false;
        }

        /// <summary>
        /// Worker that AsyncResult runs. It unpacks the argument array by position, so every Begin
        /// or Async method must build its array in exactly the order cast here, with the
        /// OperationState last where there is one. Operations without a result return null. The
        /// PutFile and GetFile cases return the byte count boxed as object, which the End methods
        /// and Task wrappers unbox.
        /// </summary>
        private static object InvokeOperation(object instance, Enum operation, object[] args)
        {
            Scp scp = (Scp)instance;

            switch ((Operation)operation)
            {
                case Operation.Connect:
                    scp.DoConnect((string)args[0], (int)args[1], (SshParameters)args[2], (OperationState)args[3]);
                    return null;

                case Operation.Disconnect:
                    scp.DoDisconnect();
                    return null;

                case Operation.Login:
                    scp.DoLogin((string)args[0], (string)args[1], (SshPrivateKey)args[2], (OperationState)args[3]);
                    return null;

                case Operation.LoginGssApi:
                    scp.DoLogin((SshGssApiCredentials)args[0], (OperationState)args[1]);
                    return null;

                case Operation.Upload:
                    scp.DoUpload((string)args[0], (string)args[1], (OperationState)args[2]);
                    return null;

                case Operation.Download:
                    scp.DoDownload((string)args[0], (string)args[1], (OperationState)args[2]);
                    return null;

                case Operation.CreateDirectory:
                    scp.DoCreateDirectory((string)args[0], (OperationState)args[1]);
                    return null;

                case Operation.PutFileStream:
                    return scp.DoPutFile((Stream)args[0], (string)args[1], (OperationState)args[2]);

                case Operation.PutFile:
                    return scp.DoPutFile((string)args[0], (string)args[1], (OperationState)args[2]);

                case Operation.GetFile:
                    return scp.DoGetFile((string)args[0], (string)args[1], (OperationState)args[2]);

                case Operation.GetFileStream:
                    return scp.DoGetFile((string)args[0], (Stream)args[1], (OperationState)args[2]);

                default:
                    throw new InvalidOperationException("Invalid asynchronous method.");
            }
        }

        /// <summary>
        /// Adapts the callback pattern to a Task. A TaskCompletionSource carries the user state,
        /// and the completion callback ends the operation with the non-throwing EndInvoke, then
        /// sets the task's result, cancellation or exception. OperationCanceledException, whether
        /// returned or thrown, cancels the task. Any other exception faults it unchanged, without
        /// the ScpException wrapping the End methods apply.
        /// </summary>
        private static Task<TResult> BeginInvokeEap<TResult, TInnerResult>(Scp instance, Operation operation,
            ResultConversion<TResult, TInnerResult> resultConversion, object userState, params object[] args)
        {
            var completion = new TaskCompletionSource<TResult>(userState);
            bool abortable = IsAbortable(instance, operation);

            AsyncCallback completedCallback = delegate(IAsyncResult asyncResult)
            {
                try
                {
                    Exception ex;
                    object innerResult = EndInvoke(asyncResult, instance, null, out ex, operation);

                    if (ex == null)
                    {
                        // When a conversion is supplied it maps the raw result to the task type.
                        // Otherwise the raw object is cast directly: void operations give a null
                        // object, and byte counts unbox to long.
                        TResult result = (resultConversion != null) ? resultConversion((TInnerResult)innerResult) : (TResult)innerResult;
                        completion.TrySetResult(result);
                    }
                    else if (ex is OperationCanceledException)
                    {
                        completion.TrySetCanceled();
                    }
                    else
                    {
                        completion.TrySetException(ex);
                    }
                }
                catch (OperationCanceledException)
                {
                    completion.TrySetCanceled();
                }
                catch (Exception exception)
                {
                    completion.TrySetException(exception);
                }

                // observe the exception of abortable operations
                if (abortable)
                    GC.KeepAlive(completion.Task.Exception);
            };

            // The returned IAsyncResult is discarded; only the callback completes the task.
            BeginInvoke(true, instance, operation, completedCallback, userState, args);

            return completion.Task;
        }

        private static Task<TResult> BeginInvoke<TResult>(Scp instance, Operation operation, object userState, params object[] args)
        {
            return BeginInvokeEap<TResult, TResult>(instance, operation, null, userState, args);
        }

        private delegate TResult ResultConversion<out TResult, TSource>(TSource source);

        /// <summary>
        /// Selector carried through AsyncResult to InvokeOperation. The End methods also use it to
        /// check that an IAsyncResult came from a matching Begin call.
        /// </summary>
        private enum Operation
        {
            Connect = 0,
            Disconnect = 1,
            Login = 2,
            LoginGssApi = 3,
            Upload = 4,
            Download = 5,
            CreateDirectory = 6,
            PutFileStream = 7,
            PutFile = 8,
            GetFile = 9,
            GetFileStream = 10
        }
        #endregion

        #region argument checks
        /// <summary>
        /// Validates host and port for every connect path, synchronous or asynchronous, before any
        /// work starts, and returns the trimmed host, so '  srv  ' becomes 'srv'. A name that is
        /// empty after trimming, or that HostUtil.IsValidHost rejects, throws ArgumentException.
        /// </summary>
        private static string CheckServer(string serverName, int serverPort)
        {
            if (serverName == null)
                throw new ArgumentNullException("serverName", "Hostname cannot be null.");

            serverName = serverName.Trim();

            if (serverName.Length == 0)
                throw new ArgumentException("Hostname cannot be empty.", "serverName");

            if (!HostUtil.IsValidHost(serverName))
                throw new ArgumentException("Hostname is invalid.", "serverName");

            // Ports 1 through 65535 pass; 0 or 65536 throws the exception built by
            // Tools.CreateArgOutOfRangeException.
            if (serverPort < 1 || serverPort > 65535)
                throw Tools.CreateArgOutOfRangeException("serverPort", serverPort,
                    "Port is out of range of valid values.");

            return serverName;
        }

        private static void CheckUserName(string userName)
        {
            if (userName == null)
                throw new ArgumentNullException("userName");

            if (userName.Length == 0)
                throw new ArgumentException("String cannot have zero length.", "userName");
        }

        /// <summary>
        /// Requires a non-empty user name and at least one of password and private key. Both may be
        /// given, and then both are passed on to the session.
        /// </summary>
        private static void CheckCredentials(string userName, string password, SshPrivateKey privateKey)
        {
            CheckUserName(userName);

            if (password == null && privateKey == null)
                throw new ArgumentException("Either private key or password must be specified.");
        }

        /// <summary>
        /// Shared path test. Null throws ArgumentNullException, and an empty string or any
        /// character from the given set throws ArgumentException; each names paramName so the
        /// caller's own parameter is reported.
        /// </summary>
        private static void CheckPath(string path, string paramName, char[] illegalChars)
        {
            if (path == null)
                throw new ArgumentNullException(paramName, "Path cannot be null.");

            if (path.Length == 0)
                throw new ArgumentException("Path cannot be empty.", paramName);

            if (path.IndexOfAny(illegalChars) >= 0)
                throw new ArgumentException("Illegal characters in path.", paramName);
        }

        private static void CheckRemotePath(string remotePath)
        {
            CheckPath(remotePath, "remotePath", RemotePathIllegalChars);
        }

        /// <summary>
        /// A local path also fails when HasIllegalColon finds a colon anywhere except right after a
        /// drive letter.
        /// </summary>
        private static void CheckLocalPath(string localPath)
        {
            CheckPath(localPath, "localPath", LocalPathIllegalChars);

            if (HasIllegalColon(localPath))
                throw new ArgumentException("Illegal characters in path.", "localPath");
        }

        /// <summary>
        /// Applied where the local path names one concrete target: Download, GetFiles, UploadFile
        /// and DownloadFile. '*' and '?' are refused there.
        /// </summary>
        private static void CheckNoWildcards(string localPath)
        {
            if (localPath.IndexOf('*') >= 0 || localPath.IndexOf('?') >= 0)
                throw new ArgumentException("Illegal characters in path.", "localPath");
        }

        /// <summary>
        /// Returns true when the last colon in the path is not a drive separator. Traces: 'C:\dir'
        /// has its last colon at index 1 after a non-colon and is longer than two characters, so it
        /// returns false. 'C:' alone returns true. '::' returns true. 'ab:' returns true because
        /// its colon is at index 2.
        /// </summary>
        private static bool HasIllegalColon(string path)
        {
            int index = path.LastIndexOf(':');
            if (index == -1)
                return false;

            if (index == 1 && path[0] != ':')
                return path.Length == 2;

            return true;
        }
        #endregion

        #region Connect
        /// <summary>
        /// Connects to the specified SSH server using the default port.
        /// </summary>
        /// <param name="serverName">The name of the server.</param>
        [Rebex.Utils.AsyncMethod]
        public void Connect(string serverName)
        {
            ConnectWithParameters(serverName, DefaultPort, null);
        }

        /// <summary>
        /// Connects to the specified SSH server using the specified port.
        /// </summary>
        /// <param name="serverName">The name of the server.</param>
        /// <param name="serverPort">The port of the server.</param>
        [Rebex.Utils.AsyncMethod]
        public void Connect(string serverName, int serverPort)
        {
            ConnectWithParameters(serverName, serverPort, null);
        }

        /// <summary>
        /// Connects to the specified SSH server using the specified port and SSH parameters.
        /// </summary>
        /// <param name="serverName">The name of the server.</param>
        /// <param name="serverPort">The port of the server.</param>
        /// <param name="parameters">SSH parameters.</param>
        [Obsolete("This overload of the Connect method has been deprecated and will be removed. Use another variant and specify parameters using Settings.SshParameters instead.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void Connect(string serverName, int serverPort, SshParameters parameters)
        {
            ConnectWithParameters(serverName, serverPort, parameters);
        }

        /// <summary>
        /// Synchronous connect path: the host is validated and trimmed on the caller's thread, and
        /// DoConnect runs with no OperationState, so every event is raised inline.
        /// </summary>
        [Rebex.Utils.AsyncMethod]
        internal void ConnectWithParameters(string serverName, int serverPort, SshParameters parameters)
        {
            serverName = CheckServer(serverName, serverPort);

            DoConnect(serverName, serverPort, parameters, null);
        }

        /// <summary>
        /// Claims the connecting flag under the lock, refusing a second concurrent Connect and a
        /// Connect while a session exists. It then opens a socket through the factory, negotiates
        /// an ScpSshSession and publishes it as an owned session. Server name and port are recorded
        /// only after negotiation succeeds. Any failure tears down what exists and is rethrown,
        /// with socket and SSH errors as ScpException. The finally block clears the flag, so a
        /// failed Connect can be retried.
        /// </summary>
        private void DoConnect(string serverName, int serverPort, SshParameters parameters, OperationState state)
        {
            lock (_syncRoot)
            {
                if (_connecting)
                    throw new InvalidOperationException("Already connecting to the server.");

                if (_session != null)
                    throw new InvalidOperationException("Already connected to the server.");

                _connecting = true;
            }

            try
            {
                try
                {
                    SetState(ScpState.Connecting);

                    ISocketFactory factory = SocketFactoryTools.GetFactory(_proxy, LogWriter);

                    // Parameters from the obsolete overload take precedence; otherwise the
                    // settings' SshParameters are used.
                    if (parameters == null)
                        parameters = _settings.SshParameters;

                    LogWriteFormat(LogLevel.Info, "Info", "Connecting to {0}:{1} using {2}.", new object[] { serverName, serverPort, ClassName });
                    TraceActivation(Activation.GetKey());

                    if (_proxy != null)
                        LogWriteFormat(LogLevel.Info, "Info", "Using proxy {0}.", new object[] { _proxy });

                    // Up to eight connections are tried. attemptsLeft is decremented before each
                    // negotiation, so the first seven attempts pass lastAttempt false and may
                    // return false for the one failure TryNegotiate tolerates, which starts a
                    // fresh socket and session. On the eighth attempt attemptsLeft reaches 0,
                    // lastAttempt is true, and that failure is thrown like any other.
                    int attemptsLeft = 8;
                    ScpSshSession session;
                    while (true)
                    {
                        ISocket socket = factory.CreateSocket();
                        socket.Timeout = _timeout;
                        socket.Connect(serverName, serverPort);

                        // Each attempt gives its new session this instance's log writer, timeout,
                        // parameters and freshly generated options before negotiating.
                        session = new ScpSshSession(this, socket);
                        session.LogWriter = LogWriter;
                        session.Timeout = _timeout;
                        session.Parameters = parameters;
                        session.Options = _settings.GenerateSshOptions();

                        attemptsLeft--;
                        if (session.TryNegotiate(state, attemptsLeft <= 0))
                            break;

                        LogWriteLine(LogLevel.Info, "Info", "Reconnecting in an attempt to work around padding issues in MS CNG key material deriver.");
                    }

                    // The session becomes visible to other members only here, after successful
                    // negotiation, so IsConnected stays false during the attempts.
                    _session = session;
                    _ourSession = true;
                    ServerName = serverName;
                    ServerPort = serverPort;

                    LogWriteFormat(LogLevel.Info, "Info", "Server: {0}", new object[] { _session.ServerIdentification });
                    LogWriteFormat(LogLevel.Info, "Info", "Fingerprint (MD5): {0}",
                        new object[] { _session.Fingerprint.ToString(Rebex.Security.Certificates.SignatureHashAlgorithm.MD5) });
                    LogWriteFormat(LogLevel.Info, "Info", "Fingerprint (SHA-256): {0}",
                        new object[] { _session.Fingerprint.ToString(Rebex.Security.Certificates.SignatureHashAlgorithm.SHA256, true) });
                    LogWriteFormat(LogLevel.Info, "Info", "Cipher info: {0}", new object[] { _session.Cipher });

                    SetState(ScpState.Connected);
                }
                catch (ProxySocketException ex)
                {
                    // Proxy failures shut the session down and map the proxy status onto the
                    // matching ScpExceptionStatus; any status not listed becomes SocketError.
                    ShutDown(false);

                    ScpExceptionStatus status;
                    switch (ex.Status)
                    {
                        case ProxySocketExceptionStatus.ConnectFailure:
                            status = ScpExceptionStatus.ConnectFailure;
                            break;
                        case ProxySocketExceptionStatus.NameResolutionFailure:
                            status = ScpExceptionStatus.NameResolutionFailure;
                            break;
                        case ProxySocketExceptionStatus.ProxyNameResolutionFailure:
                            status = ScpExceptionStatus.ProxyNameResolutionFailure;
                            break;
                        case ProxySocketExceptionStatus.ConnectionClosed:
                            status = ScpExceptionStatus.ConnectionClosed;
                            break;
                        default:
                            status = ScpExceptionStatus.SocketError;
                            break;
                    }

                    throw new ScpException(ex.Message, ex, status);
                }
                catch (SocketException ex)
                {
                    throw WrapException(ex);
                }
                catch (SshException ex)
                {
                    throw WrapException(ex);
                }
                catch (Exception ex)
                {
                    // Other exceptions are rethrown unchanged after teardown and logging, unless
                    // LogException replaces them with the disposal ScpException.
                    ShutDown(false);
                    LogException(ex);
                    throw;
                }
            }
            finally
            {
                lock (_syncRoot)
                {
                    _connecting = false;
                }
            }
        }

        /// <summary>
        /// Disconnects from the server.
        /// </summary>
        [Rebex.Utils.AsyncMethod]
        public void Disconnect()
        {
            DoDisconnect();
        }

        /// <summary>
        /// Holding the lock through ShutDown keeps a disconnect from interleaving with the state
        /// checks of Connect, Login and Bind. Without an owned session no disconnect is sent: a
        /// Bind-attached session is only dropped, and the state still becomes Disconnected unless
        /// disposed.
        /// </summary>
        private void DoDisconnect()
        {
            lock (_syncRoot)
            {
                ShutDown(true);
            }
        }
        #endregion

        #region Login
        /// <summary>
        /// Authenticates to the server using the <see cref="AuthenticationRequest"/> event.
        /// </summary>
        [Rebex.Utils.AsyncMethod]
        public void Login()
        {
            // With neither password nor key, the login depends on the AuthenticationRequest event,
            // so a handler must exist before the call; the user name is null here.
            if (AuthenticationRequest == null)
                throw new InvalidOperationException("AuthenticationRequest event must be registered first.");

            DoLogin(null, null, null, null);
        }

        /// <summary>
        /// Authenticates the specified user using the <see cref="AuthenticationRequest"/> event.
        /// </summary>
        /// <param name="userName">User name.</param>
        [Rebex.Utils.AsyncMethod]
        public void Login(string userName)
        {
            if (AuthenticationRequest == null)
                throw new InvalidOperationException("AuthenticationRequest event must be registered first.");

            DoLogin(userName, null, null, null);
        }

        /// <summary>
        /// Authenticates to the server using a user name and password.
        /// </summary>
        /// <param name="userName">User name.</param>
        /// <param name="password">Password.</param>
        [Rebex.Utils.AsyncMethod]
        public void Login(string userName, string password)
        {
            // The null check comes before the three-argument overload, so a null password is
            // reported as 'password' rather than with the combined credentials message.
            CheckUserName(userName);

            if (password == null)
                throw new ArgumentNullException("password");

            Login(userName, password, (SshPrivateKey)null);
        }

        /// <summary>
        /// Authenticates to the server using a user name and private key.
        /// </summary>
        /// <param name="userName">User name.</param>
        /// <param name="privateKey">Private key.</param>
        [Rebex.Utils.AsyncMethod]
        public void Login(string userName, SshPrivateKey privateKey)
        {
            CheckUserName(userName);

            if (privateKey == null)
                throw new ArgumentNullException("privateKey");

            Login(userName, (string)null, privateKey);
        }

        /// <summary>
        /// Authenticates to the server using a user name, password and/or private key.
        /// </summary>
        /// <param name="userName">User name.</param>
        /// <param name="password">Password.</param>
        /// <param name="privateKey">Private key.</param>
        [Rebex.Utils.AsyncMethod]
        public void Login(string userName, string password, SshPrivateKey privateKey)
        {
            CheckCredentials(userName, password, privateKey);

            DoLogin(userName, password, privateKey, null);
        }

        /// <summary>
        /// Claims the authenticating flag after checking that a session exists, no connect is
        /// running and no login has completed. It then authenticates with fresh options. An
        /// ScpSshSession receives the OperationState so that its event overrides can dispatch for
        /// asynchronous calls; any other SshSession is authenticated directly. On success UserName
        /// is copied from the session, _authenticated is set and the state becomes Ready.
        /// </summary>
        private void DoLogin(string userName, string password, SshPrivateKey privateKey, OperationState state)
        {
            lock (_syncRoot)
            {
                CheckSession();

                if (_connecting)
                    throw new InvalidOperationException("Not connected to the server.");

                if (_authenticated)
                    throw new InvalidOperationException("Already authenticated to the server.");

                if (_authenticating)
                    throw new InvalidOperationException("Already initializing a session.");

                _authenticating = true;
            }

            try
            {
                try
                {
                    // Options are regenerated so that settings changed between Connect and Login
                    // apply to authentication.
                    _session.Options = _settings.GenerateSshOptions();

                    ScpSshSession scpSession = _session as ScpSshSession;
                    if (scpSession == null)
                    {
                        // With neither password nor key, the user-name-only Authenticate overload
                        // is used; Login() and Login(userName) reach this point only with an
                        // AuthenticationRequest handler registered.
                        if (password == null && privateKey == null)
                            _session.Authenticate(userName);
                        else
                            _session.Authenticate(userName, password, privateKey);
                    }
                    else
                    {
                        scpSession.Authenticate(userName, password, privateKey, state);
                    }

                    UserName = _session.UserName;
                    _authenticated = true;
                    SetState(ScpState.Ready);
                }
                catch (SocketException ex)
                {
                    throw WrapException(ex);
                }
                catch (SshException ex)
                {
                    // A local SshException (SshRemote data false) with ProtocolCode "13" becomes
                    // an OperationFailure ScpException without ShutDown. The session therefore
                    // stays connected, the flags are reset by the finally block, and Login can be
                    // called again. Every other SSH error tears the session down.
                    if (!(bool)ex.Data["SshRemote"] && ex.ProtocolCode == "13")
                        throw new ScpException(ex.Message, ex, ScpExceptionStatus.OperationFailure);

                    throw WrapException(ex);
                }
                catch (Exception ex)
                {
                    // Unexpected exceptions also shut the session down, so a further attempt needs
                    // a new Connect.
                    ShutDown(false);
                    LogException(ex);
                    throw;
                }
            }
            finally
            {
                lock (_syncRoot)
                {
                    _authenticating = false;
                }
            }
        }

        /// <summary>
        /// Authenticates to the server using GSSAPI credentials.
        /// </summary>
        /// <param name="credentials">GSSAPI credentials.</param>
        [Rebex.Utils.AsyncMethod]
        public void Login(SshGssApiCredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            DoLogin(credentials, null);
        }

        /// <summary>
        /// GSSAPI counterpart of DoLogin, with the same flag handling, the same success steps and
        /// the same error mapping.
        /// </summary>
        private void DoLogin(SshGssApiCredentials credentials, OperationState state)
        {
            lock (_syncRoot)
            {
                CheckSession();

                if (_session == null)
                    throw new InvalidOperationException("Not connected to the server.");

                if (_authenticated)
                    throw new InvalidOperationException("Already authenticated to the server.");

                if (_authenticating)
                    throw new InvalidOperationException("Already initializing a session.");

                _authenticating = true;
            }

            try
            {
                try
                {
                    // The credentials are cloned so that filling in TargetName does not change the
                    // caller's object. With no TargetName, the host recorded by Connect is used.
                    // If no host was recorded, the login fails with InvalidOperationException,
                    // which also tears the session down.
                    credentials = credentials.Clone();
                    if (credentials.TargetName == null)
                    {
                        if (ServerName == null)
                            throw new InvalidOperationException("Target host name needs to be specified for GSSAPI authentication.");

                        credentials.TargetName = ServerName;
                    }

                    ScpSshSession scpSession = _session as ScpSshSession;
                    if (scpSession == null)
                        _session.Authenticate(credentials);
                    else
                        scpSession.Authenticate(credentials, state);

                    UserName = _session.UserName;
                    _authenticated = true;
                    SetState(ScpState.Ready);
                }
                catch (SocketException ex)
                {
                    throw WrapException(ex);
                }
                catch (SshException ex)
                {
                    if (!(bool)ex.Data["SshRemote"] && ex.ProtocolCode == "13")
                        throw new ScpException(ex.Message, ex, ScpExceptionStatus.OperationFailure);

                    throw WrapException(ex);
                }
                catch (Exception ex)
                {
                    ShutDown(false);
                    LogException(ex);
                    throw;
                }
            }
            finally
            {
                lock (_syncRoot)
                {
                    _authenticating = false;
                }
            }
        }

        /// <summary>
        /// Uses an already authenticated SSH session for SCP transfers.
        /// </summary>
        /// <param name="session">An authenticated SSH session.</param>
        public void Bind(SshSession session)
        {
            // Attaches a session authenticated elsewhere. Ownership stays with the caller
            // (_ourSession false), so Disconnect and Dispose drop it without closing it. The
            // authenticating flag stays raised while the fields are published and the state is set
            // to Ready, and CheckConnected rejects transfers until Bind clears it.
            if (session == null)
                throw new ArgumentNullException("session");

            if (!session.IsAuthenticated)
                throw new InvalidOperationException("Not authenticated to the server.");

            lock (_syncRoot)
            {
                CheckDisposed();

                if (_connecting || _session != null)
                    throw new InvalidOperationException("Already connected to the server.");

                if (_authenticating)
                    throw new InvalidOperationException("Already initializing a session.");

                _authenticating = true;
                _session = session;
                _ourSession = false;
                _authenticated = true;
            }

            SetState(ScpState.Ready);

            lock (_syncRoot)
            {
                _authenticating = false;
            }
        }
        #endregion

        #region transfers
        /// <summary>
        /// Opens one exec channel running remote scp for a single operation and wraps it, with the
        /// OperationState, in an ScpChannel. The command is built from the mode flag (-f to read
        /// from the server, -t to write to it), optional -r and -p, and the path, quoted or escaped
        /// for the remote shell. Settings.InvokeProcessCommand may then rewrite it before it is
        /// sent with this instance's Encoding.
        /// </summary>
        private ScpChannel StartScp(ScpMode mode, string path, bool recursive, bool preserve, OperationState state)
        {
            CheckRemotePath(path);
            CheckConnected();

            string command = "scp";
            switch (mode)
            {
                case ScpMode.Download:
                    command += " -f";
                    break;
                case ScpMode.Upload:
                    command += " -t";
                    break;
                default:
                    throw new NotSupportedException();
            }

            if (recursive)
                command += " -r";

            if (preserve)
                command += " -p";

            // A path holding any QuotedPathChars or ShellExpansionChars character is
            // double-quoted. '"', '$' and '`' are backslash-escaped because shells still expand
            // them inside double quotes. For example, a#b$c becomes the argument "a#b\$c".
            bool quote = licmh.IndexOfAnyChar(path, QuotedPathChars) >= 0 || path.IndexOfAny(ShellExpansionChars) >= 0;
            if (quote)
            {
                path = path.Replace("\"", "\\\"");
                path = path.Replace("$", "\\$").Replace("`", "\\`");
                command = command + " \"" + path + "\"";
            }
            else
            {
                // Otherwise only '"' and spaces are escaped and the path is passed bare: my
                // dir/f.txt becomes my\ dir/f.txt.
                path = path.Replace("\"", "\\\"");
                path = path.Replace(" ", "\\ ");
                command = command + " " + path;
            }

            _session.Options = _settings.GenerateSshOptions();

            try
            {
                // A custom ProcessCommand hook may rewrite the command. Anything it throws is
                // logged and wrapped as an OperationFailure ScpException before any channel is
                // opened.
                command = _settings.InvokeProcessCommand(command);
            }
            catch (Exception ex)
            {
                LogWriteFormat(LogLevel.Error, "Info", "Error in custom ProcessCommand method: {0}", new object[] { ex });
                throw new ScpException("Error in custom ProcessCommand method.", ex, ScpExceptionStatus.OperationFailure);
            }

            SshChannel channel = _session.OpenSession();
            LogWriteFormat(LogLevel.Info, "Info", "Executing '{0}'", new object[] { command });

            try
            {
                channel.RequestExec(command, _encoding);
            }
            catch (SshException ex)
            {
                // A refused exec request (SshException with OperationFailure status) becomes an
                // ScpException with its own message. Other SSH errors propagate, and the transfer
                // methods' SshException handlers then tear the session down.
                if (ex.Status != SshExceptionStatus.OperationFailure)
                    throw;

                throw new ScpException("Remote execute request for SCP has failed.", ScpExceptionStatus.OperationFailure);
            }

            return new ScpChannel(this, channel, state);
        }

        private ScpException CreateOperationException(string message, Exception innerException)
        {
            return new ScpException(message, innerException, ScpExceptionStatus.OperationFailure);
        }

        /// <summary>
        /// Any reply type other than Success becomes a ProtocolError ScpException with a fixed
        /// message.
        /// </summary>
        private static void CheckResponse(ScpMessage response)
        {
            if (response.Type != ScpMessageType.Success)
                throw new ScpException("Unclassifiable SCP error.", ScpExceptionStatus.ProtocolError);
        }

        /// <summary>
        /// Uploads exactly length bytes from sourceStream into one remote file and returns the
        /// count that ScpChannel.UploadFile reports. Remote scp is started in -t mode on the
        /// target's directory, and the file name travels inside the file record. localPath serves
        /// only for reporting and may be null. SocketException and SshException tear the session
        /// down, while other exceptions propagate after logging.
        /// </summary>
        internal long UploadStream(string localPath, string remotePath, Stream sourceStream, long length, OperationState state)
        {
            CheckRemotePath(remotePath);

            if (sourceStream == null)
                throw new ArgumentNullException("sourceStream", "Stream cannot be null.");

            if (length < 0)
                throw Tools.CreateArgOutOfRangeException("length", length, "Argument is out of range of valid values.");

            string fullRemotePath = remotePath;
            string fileName;
            // Splits the target at its last '/'. dir/sub/a.txt gives the name a.txt and the
            // directory dir/sub/., a.txt gives a.txt and ., and /a.txt gives a.txt and /. A
            // trailing slash leaves an empty name, which throws.
            int index = remotePath.LastIndexOf('/');
            if (index >= 0)
            {
                fileName = remotePath.Substring(index + 1);
                remotePath = remotePath.Substring(0, index) + "/.";
                if (fileName.Length == 0)
                    throw new ArgumentException("File path was expected, but directory path was specified.", "remotePath");
            }
            else
            {
                fileName = remotePath;
                remotePath = ".";
            }

            try
            {
                bool winSshd;
                ScpChannel channel;
                lock (_syncRoot)
                {
                    CheckConnected();

                    // When the server identification contains the marker tested here, scp is given
                    // the full file path, for example dir/sub/./a.txt, instead of the directory,
                    // and the closing End exchange below is skipped for that server.
                    winSshd = _session.ServerIdentification.IndexOf("WinSSHD", StringComparison.Ordinal) >= 0;
                    if (winSshd)
                        remotePath = remotePath + "/" + fileName;

                    channel = StartScp(ScpMode.Upload, remotePath, false, false, state);
                }

                try
                {
                    // Remote scp in -t mode must first answer Success before the file record is
                    // sent.
                    CheckResponse(channel.ReadResponse());

                    long sent = channel.UploadFile(localPath, fullRemotePath, fileName, sourceStream, length);

                    // For other servers an End record follows the file and must be acknowledged
                    // with Success; otherwise the method throws even though UploadFile has already
                    // sent the data.
                    if (!winSshd)
                    {
                        channel.Send(new ScpMessage(ScpMessageType.End));
                        CheckResponse(channel.ReadResponse());
                    }

                    return sent;
                }
                finally
                {
                    // The channel is closed after success and failure alike.
                    if (channel != null)
                        channel.Close();
                }
            }
            catch (SocketException ex)
            {
                throw WrapException(ex);
            }
            catch (SshException ex)
            {
                throw WrapException(ex);
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// Downloads one remote file into outputStream and returns the byte count that
        /// ScpChannel.DownloadFile reports. A trailing '/' is refused before any channel is opened.
        /// The remote side runs in -f mode, and the first record that is not a Time record must be
        /// a File record.
        /// </summary>
        internal long DownloadStream(string remotePath, string localPath, Stream outputStream, OperationState state)
        {
            CheckRemotePath(remotePath);

            if (remotePath.EndsWith("/", StringComparison.Ordinal))
                throw new ArgumentException("File path was expected, but directory path was specified.", "remotePath");

            if (outputStream == null)
                throw new ArgumentNullException("outputStream", "Stream cannot be null.");

            try
            {
                ScpChannel channel;
                lock (_syncRoot)
                {
                    channel = StartScp(ScpMode.Download, remotePath, false, false, state);
                }

                try
                {
                    // The first Success message starts remote scp in -f mode sending records.
                    channel.Send(new ScpMessage(ScpMessageType.Success), true);

                    ScpMessage message;
                    // Every record is acknowledged as soon as it is read, including the File
                    // record, before DownloadFile reads the data. Time records are only
                    // acknowledged, and the loop stops at the first record of another type.
                    do
                    {
                        message = channel.ReadResponse();
                        channel.Send(new ScpMessage(ScpMessageType.Success));
                    }
                    while (message.Type == ScpMessageType.Time);

                    if (message.Type != ScpMessageType.File)
                        throw new ScpException("Unclassifiable SCP error.", ScpExceptionStatus.ProtocolError);

                    return channel.DownloadFile(remotePath, localPath, message, outputStream);
                }
                finally
                {
                    if (channel != null)
                        channel.Close();
                }
            }
            catch (SocketException ex)
            {
                throw WrapException(ex);
            }
            catch (SshException ex)
            {
                throw WrapException(ex);
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// Transfers files from the local host to the remote host.
        /// </summary>
        /// <param name="localPath">Local path.</param>
        /// <param name="remotePath">Remote path.</param>
        [Rebex.Utils.AsyncMethod]
        [Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void PutFiles(string localPath, string remotePath)
        {
            CheckLocalPath(localPath);
            CheckRemotePath(remotePath);

            DoUpload(localPath, remotePath, null);
        }

        /// <summary>
        /// Transfers a file or a directory tree from the local host to the remote host.
        /// </summary>
        /// <param name="localPath">Local path.</param>
        /// <param name="remotePath">Remote path.</param>
        [Rebex.Utils.AsyncMethod]
        public void Upload(string localPath, string remotePath)
        {
            CheckLocalPath(localPath);
            CheckRemotePath(remotePath);

            DoUpload(localPath, remotePath, null);
        }

        /// <summary>
        /// Recursive upload of a file or a whole local tree. Trailing separators are trimmed from
        /// both paths, so dest/ and dest name the same target. An scp -t -r channel is started on a
        /// target chosen by yqtvm.qiyur(localPath), and its first reply must be Success.
        /// ScpUploader.Upload then performs the transfer on that channel with the trimmed paths.
        /// </summary>
        private void DoUpload(string localPath, string remotePath, OperationState state)
        {
            remotePath = remotePath.TrimEnd('/');
            localPath = localPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            try
            {
                ScpChannel channel;
                lock (_syncRoot)
                {
                    // A folder is sent under its own name to scp run in the remote parent folder,
                    // as CreateDirectory does: OpenSSH's scp refuses a directory named ".".
                    int index = remotePath.LastIndexOf('/');
                    // When yqtvm.qiyur(localPath) is false, the remote path itself is the scp
                    // target. Otherwise the target is the remote path's parent: /home/u/dest gives
                    // /home/u, /dest gives /, and dest gives '.'.
                    string target = !yqtvm.qiyur(localPath) ? remotePath : index > 0 ? remotePath.Substring(0, index) : index == 0 ? "/" : ".";
                    channel = StartScp(ScpMode.Upload, target, true, false, state);
                }

                try
                {
                    CheckResponse(channel.ReadResponse());

                    ScpUploader uploader = new ScpUploader(this, channel, state);
                    uploader.Upload(localPath, remotePath);
                }
                finally
                {
                    if (channel != null)
                        channel.Close();
                }
            }
            catch (SocketException ex)
            {
                throw WrapException(ex);
            }
            catch (SshException ex)
            {
                throw WrapException(ex);
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// Transfers files from the remote host to the local host.
        /// </summary>
        /// <param name="remotePath">Remote path.</param>
        /// <param name="localPath">Local path.</param>
        [Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
        [Rebex.Utils.AsyncMethod]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void GetFiles(string remotePath, string localPath)
        {
            CheckRemotePath(remotePath);
            CheckLocalPath(localPath);
            CheckNoWildcards(localPath);

            DoDownload(remotePath, localPath, null);
        }

        /// <summary>
        /// Transfers a file or a directory tree from the remote host to the local host.
        /// </summary>
        /// <param name="remotePath">Remote path.</param>
        /// <param name="localPath">Local path.</param>
        [Rebex.Utils.AsyncMethod]
        public void Download(string remotePath, string localPath)
        {
            CheckRemotePath(remotePath);
            CheckLocalPath(localPath);
            CheckNoWildcards(localPath);

            DoDownload(remotePath, localPath, null);
        }

        /// <summary>
        /// Recursive download: runs scp -f -r on the remote path and replays the stream of
        /// Directory, End, File and Time records into a local tree under localPath. A stack of
        /// parent relative paths tracks the current depth. Each record is acknowledged with Success
        /// before it is acted on, and each file is written through ScpChannel.DownloadFile. Batch
        /// progress carries running file and byte totals.
        /// </summary>
        private void DoDownload(string remotePath, string localPath, OperationState state)
        {
            localPath = localPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            // Normalizes the local root: trailing separators are trimmed and trailing
            // separator-dot segments are removed repeatedly, so on Windows C:\data\.\ becomes
            // C:\data. A root that trims away entirely becomes the directory separator.
            while (localPath.EndsWith(Path.DirectorySeparatorChar + ".", StringComparison.Ordinal)
                || localPath.EndsWith(Path.AltDirectorySeparatorChar + ".", StringComparison.Ordinal))
            {
                localPath = localPath.Substring(0, localPath.Length - 2);
            }

            if (localPath.Length == 0)
                localPath = Path.DirectorySeparatorChar.ToString();

            // Trailing '/' characters are trimmed from the remote path, and the root stays / when
            // nothing remains.
            remotePath = remotePath.TrimEnd('/');
            if (remotePath.Length == 0)
                remotePath = "/";

            try
            {
                ScpChannel channel;
                lock (_syncRoot)
                {
                    channel = StartScp(ScpMode.Download, remotePath, true, false, state);
                }

                // This first Success message tells remote scp in -f mode to begin sending records.
                channel.Send(new ScpMessage(ScpMessageType.Success));

                try
                {
                    Stack<string> parents = new Stack<string>();
                    string relativePath = "";
                    int filesTransferred = 0;
                    long bytesTransferred = 0;

                    // Record names are relative to the parent of the requested path, because scp
                    // -r sends the requested directory itself as the first Directory record. For
                    // /home/u/dir the base becomes /home/u, via Path.GetDirectoryName with '/'
                    // restored when remote paths are built below, and the first record, named dir,
                    // maps back to /home/u/dir.
                    if (!remotePath.Equals("/", StringComparison.Ordinal))
                        remotePath = Path.GetDirectoryName(remotePath);

                    while (true)
                    {
                        // A null record ends the loop; apart from an exception this is the only
                        // way out.
                        ScpMessage message = channel.ReadMessage(true);
                        if (message == null)
                            break;

                        channel.Send(new ScpMessage(ScpMessageType.Success));

                        string name = message.Name;
                        if (name != null)
                        {
                            // Each name is checked against both illegal sets before use. A name of
                            // . or .. becomes an empty string, which leaves the relative path
                            // unchanged for a Directory record and is rejected for a File record.
                            if (name.IndexOfAny(RemoteFileNameIllegalChars) >= 0)
                                throw new ScpException(licmh.cubxy("File name '{0}' cannot be used in the remote filesystem.", new object[] { name }),
                                    ScpExceptionStatus.OperationFailure);

                            if (name.IndexOfAny(LocalFileNameIllegalChars) >= 0)
                                throw new ScpException(licmh.cubxy("File name '{0}' cannot be used in the local filesystem.", new object[] { name }),
                                    ScpExceptionStatus.OperationFailure);

                            if (name.Equals(".", StringComparison.Ordinal) || name.Equals("..", StringComparison.Ordinal))
                                name = "";
                        }

                        switch (message.Type)
                        {
                            case ScpMessageType.Time:
                                break;

                            case ScpMessageType.Directory:
                                {
                                    if (name == null)
                                        throw new ScpException("Missing file or directory name.", ScpExceptionStatus.ProtocolError);

                                    // Entering a directory pushes the current relative path and
                                    // descends. Downloading remote /home/u/dir into C:\data thus
                                    // yields C:\data\dir, and a file x inside it lands at
                                    // C:\data\dir\x.
                                    parents.Push(relativePath);
                                    relativePath = Path.Combine(relativePath, name);
                                    string localDirectory = Path.Combine(localPath, relativePath);
                                    string remoteDirectory = Path.Combine(remotePath, relativePath)
                                        .Replace(Path.DirectorySeparatorChar, '/')
                                        .Replace(Path.AltDirectorySeparatorChar, '/');

                                    ReportBatchProgress(ScpTransferState.Downloading, ScpBatchTransferOperation.DirectoryProcessingStarted,
                                        remoteDirectory, localDirectory, -1, DateTime.MinValue, filesTransferred, filesTransferred, bytesTransferred, state);

                                    // Directory.CreateDirectory runs, and the DirectoryCreated
                                    // event is raised, only when yqtvm.qiyur(localDirectory) is
                                    // false.
                                    if (!yqtvm.qiyur(localDirectory))
                                    {
                                        Directory.CreateDirectory(localDirectory);
                                        ReportBatchProgress(ScpTransferState.Downloading, ScpBatchTransferOperation.DirectoryCreated,
                                            remoteDirectory, localDirectory, -1, DateTime.MinValue, filesTransferred, filesTransferred, bytesTransferred, state);
                                    }
                                    break;
                                }

                            case ScpMessageType.End:
                                // End returns to the parent relative path. An End with no open
                                // Directory makes Stack.Pop throw InvalidOperationException, which
                                // is logged and rethrown.
                                relativePath = parents.Pop();
                                break;

                            case ScpMessageType.File:
                                {
                                    if (string.IsNullOrEmpty(name))
                                        throw new ScpException("Missing file or directory name.", ScpExceptionStatus.ProtocolError);

                                    string relativeFile = Path.Combine(relativePath, name);
                                    string localFile = Path.Combine(localPath, relativeFile);
                                    string remoteFile = Path.Combine(remotePath, relativeFile)
                                        .Replace(Path.DirectorySeparatorChar, '/')
                                        .Replace(Path.AltDirectorySeparatorChar, '/');

                                    ReportBatchProgress(ScpTransferState.Downloading, ScpBatchTransferOperation.FileProcessingStarted,
                                        remoteFile, localFile, -1, DateTime.MinValue, filesTransferred, filesTransferred, bytesTransferred, state);

                                    // File.Create overwrites an existing local file. The record's
                                    // modification time is converted to local time for the events.
                                    // The totals grow only after DownloadFile returns, so the
                                    // FileTransferStarting event shows totals without the current
                                    // file.
                                    using (Stream output = File.Create(localFile))
                                    {
                                        LogWriteFormat(LogLevel.Info, "Info", "Downloading {0} bytes of data.", new object[] { message.Length });

                                        ReportBatchProgress(ScpTransferState.Downloading, ScpBatchTransferOperation.FileTransferStarting,
                                            remoteFile, localFile, message.Length, message.Modified.ToLocalTime(), filesTransferred, filesTransferred, bytesTransferred, state);

                                        channel.DownloadFile(remoteFile, localFile, message, output);
                                        filesTransferred++;
                                        bytesTransferred += message.Length;

                                        ReportBatchProgress(ScpTransferState.Downloading, ScpBatchTransferOperation.FileTransferred,
                                            remoteFile, localFile, message.Length, message.Modified.ToLocalTime(), filesTransferred, filesTransferred, bytesTransferred, state);
                                    }
                                    break;
                                }

                            // Any other record type aborts the download as a ProtocolError.
                            default:
                                throw new ScpException("Unclassifiable SCP error.", ScpExceptionStatus.ProtocolError);
                        }
                    }
                }
                finally
                {
                    if (channel != null)
                        channel.Close();
                }
            }
            catch (SocketException ex)
            {
                throw WrapException(ex);
            }
            catch (SshException ex)
            {
                throw WrapException(ex);
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// Creates a directory on the remote host.
        /// </summary>
        /// <param name="remotePath">Path of the directory to create.</param>
        [Rebex.Utils.AsyncMethod]
        public void CreateDirectory(string remotePath)
        {
            CheckRemotePath(remotePath);
            DoCreateDirectory(remotePath, null);
        }

        /// <summary>
        /// Creates one remote directory by running scp -t -r in its parent and sending a single
        /// Directory record with permissions 0755 and length 0, followed by End; each step must be
        /// answered with Success. The root / counts as existing and returns without contacting the
        /// server. A path made only of slashes, such as //, throws ArgumentException.
        /// </summary>
        private void DoCreateDirectory(string remotePath, OperationState state)
        {
            if (remotePath == "/")
                return;

            remotePath = remotePath.TrimEnd('/');
            if (remotePath.Length == 0)
                throw new ArgumentException("Illegal characters in path.", "remotePath");

            // Relative paths get a ./ prefix so there is always a parent to split off. newdir
            // becomes ./newdir with parent . and name newdir; a/b/ becomes ./a/b with parent ./a
            // and name b; /top gets parent / and name top.
            if (!remotePath.StartsWith("/", StringComparison.Ordinal))
                remotePath = "./" + remotePath;

            int index = remotePath.LastIndexOf('/');
            string parentPath = remotePath.Substring(0, index);
            string directoryName = remotePath.Substring(index + 1);

            if (parentPath.Length == 0)
                parentPath = "/";

            if (directoryName.Length == 0)
                throw new ArgumentException("Illegal characters in path.", "remotePath");

            try
            {
                ScpChannel channel;
                lock (_syncRoot)
                {
                    channel = StartScp(ScpMode.Upload, parentPath, true, false, state);
                }

                try
                {
                    CheckResponse(channel.ReadResponse());

                    channel.Send(new ScpMessage(ScpMessageType.Directory, DefaultDirectoryPermissions, 0, directoryName));
                    CheckResponse(channel.ReadResponse());

                    channel.Send(new ScpMessage(ScpMessageType.End));
                    CheckResponse(channel.ReadResponse());
                }
                finally
                {
                    if (channel != null)
                        channel.Close();
                }
            }
            catch (SocketException ex)
            {
                throw WrapException(ex);
            }
            catch (SshException ex)
            {
                throw WrapException(ex);
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// Opens the local file for reading, letting other readers share it, through yqtvm.deesm
        /// with CreateOperationException passed along. It optionally skips localOffset bytes and
        /// uploads the rest with UploadStream. A 1000-byte file with offset 200 sends 800 bytes; an
        /// offset past the end leaves a negative length, which UploadStream rejects. The file is
        /// closed in every case.
        /// </summary>
        internal long UploadFile(string remotePath, string localPath, long localOffset, OperationState state)
        {
            CheckLocalPath(localPath);
            CheckNoWildcards(localPath);

            if (localOffset < 0)
                throw Tools.CreateArgOutOfRangeException("localOffset", localOffset, "Argument is out of range of valid values.");

            // The absolute path is what UploadStream receives as localPath for reporting.
            localPath = Path.GetFullPath(localPath);
            FileStream file = yqtvm.deesm(localPath, FileMode.Open, FileAccess.Read, FileShare.Read,
                CreateOperationException);

            try
            {
                if (localOffset > 0)
                    file.Seek(localOffset, SeekOrigin.Begin);

                return UploadStream(localPath, remotePath, file, file.Length - file.Position, state);
            }
            finally
            {
                file.Close();
            }
        }

        /// <summary>
        /// Downloads one remote file into a local file and returns the byte count. Both paths and
        /// the offset are validated before the file is opened. With a zero offset the file is
        /// opened with FileMode.Create, discarding any previous content. With a positive offset the
        /// caller's mode is used and the position moves forward by localOffset from where opening
        /// left it. The file is closed whether or not the download succeeds.
        /// </summary>
        internal long DownloadFile(FileMode mode, string remotePath, string localPath, long localOffset, OperationState state)
        {
            CheckRemotePath(remotePath);

            if (remotePath.EndsWith("/", StringComparison.Ordinal))
                throw new ArgumentException("File path was expected, but directory path was specified.", "remotePath");

            CheckLocalPath(localPath);
            CheckNoWildcards(localPath);

            if (localOffset < 0)
                throw Tools.CreateArgOutOfRangeException("localOffset", localOffset, "Argument is out of range of valid values.");

            localPath = Path.GetFullPath(localPath);

            FileStream file;
            if (localOffset > 0)
                file = yqtvm.deesm(localPath, mode, FileAccess.Write, FileShare.Read, CreateOperationException);
            else
                file = yqtvm.deesm(localPath, FileMode.Create, FileAccess.Write, FileShare.Read, CreateOperationException);

            try
            {
                if (localOffset > 0)
                    file.Seek(localOffset, SeekOrigin.Current);

                return DownloadStream(remotePath, localPath, file, state);
            }
            finally
            {
                file.Close();
            }
        }

        /// <summary>
        /// Uploads data from the specified stream into the remote file.
        /// </summary>
        /// <param name="sourceStream">Source stream to upload data from.</param>
        /// <param name="remotePath">Remote file path.</param>
        /// <returns>Number of bytes transferred.</returns>
        [Rebex.Utils.AsyncMethod]
        public long PutFile(Stream sourceStream, string remotePath)
        {
            return DoPutFile(sourceStream, remotePath, null);
        }

        /// <summary>
        /// Uploads from the stream's current position to its end. The length is Length minus
        /// Position, clamped at 0, so a 100-byte stream at position 30 sends 70 bytes. A stream
        /// that cannot report these values, such as a non-seekable one, fails with an
        /// UnclassifiableError ScpException, which the outer handler logs before rethrowing. A
        /// FileStream's name is passed on as the local path for progress reporting.
        /// </summary>
        private long DoPutFile(Stream sourceStream, string remotePath, OperationState state)
        {
            long length;
            try
            {
                try
                {
                    length = sourceStream.Length - sourceStream.Position;
                    if (length < 0)
                        length = 0;
                }
                catch (Exception ex)
                {
                    throw new ScpException("Unable to determine input stream length.", ex, ScpExceptionStatus.UnclassifiableError);
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw;
            }

            string localPath = null;
            if (sourceStream is FileStream)
                localPath = ((FileStream)sourceStream).Name;

            return UploadStream(localPath, remotePath, sourceStream, length, state);
        }

        /// <summary>
        /// Uploads the specified local file into the remote file.
        /// </summary>
        /// <param name="localPath">Local file path.</param>
        /// <param name="remotePath">Remote file path.</param>
        /// <returns>Number of bytes transferred.</returns>
        [Rebex.Utils.AsyncMethod]
        public long PutFile(string localPath, string remotePath)
        {
            return DoPutFile(localPath, remotePath, null);
        }

        /// <summary>
        /// File-path variant: the whole file is uploaded, starting at offset 0.
        /// </summary>
        private long DoPutFile(string localPath, string remotePath, OperationState state)
        {
            return UploadFile(remotePath, localPath, 0, state);
        }

        /// <summary>
        /// Downloads the specified remote file into the local file.
        /// </summary>
        /// <param name="remotePath">Remote file path.</param>
        /// <param name="localPath">Local file path.</param>
        /// <returns>Number of bytes transferred.</returns>
        [Rebex.Utils.AsyncMethod]
        public long GetFile(string remotePath, string localPath)
        {
            return DoGetFile(remotePath, localPath, null);
        }

        /// <summary>
        /// Downloads into a fresh local file: FileMode.Create with offset 0 truncates any existing
        /// file.
        /// </summary>
        private long DoGetFile(string remotePath, string localPath, OperationState state)
        {
            return DownloadFile(FileMode.Create, remotePath, localPath, 0, state);
        }

        /// <summary>
        /// Downloads the specified remote file into the stream.
        /// </summary>
        /// <param name="remotePath">Remote file path.</param>
        /// <param name="outputStream">Output stream.</param>
        /// <returns>Number of bytes transferred.</returns>
        [Rebex.Utils.AsyncMethod]
        public long GetFile(string remotePath, Stream outputStream)
        {
            return DoGetFile(remotePath, outputStream, null);
        }

        /// <summary>
        /// A FileStream's name is passed as the local path for progress reporting; any other stream
        /// reports null.
        /// </summary>
        private long DoGetFile(string remotePath, Stream outputStream, OperationState state)
        {
            string localPath = null;
            if (outputStream is FileStream)
                localPath = ((FileStream)outputStream).Name;

            return DownloadStream(remotePath, localPath, outputStream, state);
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns a string that identifies this instance.
        /// </summary>
        public override string ToString()
        {
            return licmh.cubxy("{0}({1})", new object[] { ClassName, InstanceId });
        }

        /// <summary>
        /// Gets or sets the proxy used to connect to the server.
        /// </summary>
        public Proxy Proxy
        {
            // Creates a Proxy on first read so callers can configure it in place. After
            // SetSocketFactory has stored some other ISocketFactory, the getter returns null
            // because the stored factory is not a Proxy, and it leaves that factory in place.
            get
            {
                lock (_syncRoot)
                {
                    if (_proxy == null)
                        _proxy = new Proxy();

                    return _proxy as Proxy;
                }
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                lock (_syncRoot)
                {
                    _proxy = value;
                }
            }
        }

        /// <summary>
        /// Sets the socket factory used to create connections.
        /// </summary>
        /// <param name="factory">Socket factory.</param>
        public void SetSocketFactory(ISocketFactory factory)
        {
            // Stores any factory, including null, in the same field the Proxy property uses; the
            // next Connect passes it to SocketFactoryTools.GetFactory.
            lock (_syncRoot)
            {
                _proxy = factory;
            }
        }

        /// <summary>
        /// Gets or sets the encoding of the remote commands.
        /// </summary>
        public System.Text.Encoding Encoding
        {
            get
            {
                return _encoding;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                _encoding = value;
            }
        }

        /// <summary>
        /// Gets or sets the timeout in milliseconds; -1 means infinite.
        /// </summary>
        public int Timeout
        {
            get
            {
                if (_timeout == int.MaxValue)
                    return -1;

                return _timeout;
            }
            // Normalizes the value: -1 and 0 become int.MaxValue, which reads back as -1; 1 to 999
            // are raised to 1000; values below -1 throw. Setting 500 stores 1000. The value is
            // also applied to the live session under the lock, so it takes effect without
            // reconnecting.
            set
            {
                if (value < -1)
                    throw Tools.CreateArgOutOfRangeException("value", value, "Timeout is out of range of valid values.");

                if (value < 1)
                    value = int.MaxValue;
                else if (value < 1000)
                    value = 1000;

                lock (_syncRoot)
                {
                    _timeout = value;
                    if (_session != null)
                        _session.Timeout = value;
                }
            }
        }

        /// <summary>
        /// Gets the current state of the client.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScpState State
        {
            get
            {
                return _state;
            }
        }

        /// <summary>
        /// Gets the fingerprint of the server key.
        /// </summary>
        public string Fingerprint
        {
            // This property and ServerKey, Session, LocalEndPoint and RemoteEndPoint need a
            // session but not authentication, so they work between Connect and Login.
            get
            {
                lock (_syncRoot)
                {
                    CheckSession();
                    return _session.Fingerprint.ToString();
                }
            }
        }

        /// <summary>
        /// Gets the public key of the server.
        /// </summary>
        public SshPublicKey ServerKey
        {
            get
            {
                lock (_syncRoot)
                {
                    CheckSession();
                    return _session.ServerKey;
                }
            }
        }

        /// <summary>
        /// Gets the underlying SSH session.
        /// </summary>
        public SshSession Session
        {
            get
            {
                lock (_syncRoot)
                {
                    CheckSession();
                    return _session;
                }
            }
        }

        /// <summary>
        /// Gets the local end point of the connection.
        /// </summary>
        public EndPoint LocalEndPoint
        {
            get
            {
                lock (_syncRoot)
                {
                    CheckSession();
                    return _session.Socket.LocalEndPoint;
                }
            }
        }

        /// <summary>
        /// Gets the remote end point of the connection.
        /// </summary>
        public EndPoint RemoteEndPoint
        {
            get
            {
                lock (_syncRoot)
                {
                    CheckSession();
                    return _session.Socket.RemoteEndPoint;
                }
            }
        }

        /// <summary>
        /// Gets or sets the SCP settings.
        /// </summary>
        public ScpSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", "Value cannot be null.");

                _settings = value;
            }
        }

        /// <summary>
        /// Gets the version of this class.
        /// </summary>
        public static System.Version Version
        {
            get
            {
                return Tools.GetComponentVersion(typeof(Scp));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the client is connected.
        /// </summary>
        public override bool IsConnected
        {
            // True from a completed Connect or Bind until teardown, including while Login runs; it
            // does not imply authentication.
            get
            {
                return _session != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the client is authenticated.
        /// </summary>
        public override bool IsAuthenticated
        {
            get
            {
                return _authenticated;
            }
        }
        #endregion

        #region asynchronous API
        internal IAsyncResult BeginConnect(string serverName, AsyncCallback callback, object callerState)
        {
            return BeginConnectCore(serverName, DefaultPort, null, callback, callerState);
        }

        /// <summary>
        /// Asynchronously connects to the specified SSH server using the default port.
        /// </summary>
        /// <param name="serverName">The name of the server.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        public Task ConnectAsync(string serverName, object state = null)
        {
            return ConnectAsyncCore(serverName, DefaultPort, null, state);
        }

        internal IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object callerState)
        {
            return BeginConnectCore(serverName, serverPort, null, callback, callerState);
        }

        /// <summary>
        /// Asynchronously connects to the specified SSH server using the specified port.
        /// </summary>
        /// <param name="serverName">The name of the server.</param>
        /// <param name="serverPort">The port of the server.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        public Task ConnectAsync(string serverName, int serverPort, object state = null)
        {
            return ConnectAsyncCore(serverName, serverPort, null, state);
        }

        [Browsable(false)]
        [Obsolete("This overload of the Connect method has been deprecated and will be removed. Use another variant and specify parameters using Settings.SshParameters instead.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal IAsyncResult BeginConnect(string serverName, int serverPort, SshParameters parameters, AsyncCallback callback, object callerState)
        {
            return BeginConnectCore(serverName, serverPort, parameters, callback, callerState);
        }

        internal void EndConnect(IAsyncResult asyncResult)
        {
            EndConnect(asyncResult, "Connect");
        }

        /// <summary>
        /// Validates on the caller's thread, so bad arguments throw immediately instead of through
        /// EndConnect. The array order matches the Connect case of InvokeOperation, ending with a
        /// new OperationState that wraps the caller's state.
        /// </summary>
        internal IAsyncResult BeginConnectCore(string serverName, int serverPort, SshParameters parameters, AsyncCallback callback, object callerState)
        {
            serverName = CheckServer(serverName, serverPort);

            return BeginInvoke(false, this, Operation.Connect, callback, callerState,
                new object[] { serverName, serverPort, parameters, new OperationState(callerState) });
        }

        /// <summary>
        /// Task variant: validation throws synchronously, while connection failures fault or cancel
        /// the returned task.
        /// </summary>
        internal Task ConnectAsyncCore(string serverName, int serverPort, SshParameters parameters, object state = null)
        {
            serverName = CheckServer(serverName, serverPort);

            return BeginInvoke<object>(this, Operation.Connect, state,
                new object[] { serverName, serverPort, parameters, new OperationState(state) });
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void EndConnect(IAsyncResult asyncResult, string endMethodName)
        {
            EndInvoke(asyncResult, this, endMethodName, Operation.Connect);
        }

        internal IAsyncResult BeginDisconnect(AsyncCallback callback, object callerState)
        {
            return BeginInvoke(false, this, Operation.Disconnect, callback, callerState, new object[0]);
        }

        /// <summary>
        /// Asynchronously disconnects from the server.
        /// </summary>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        public Task DisconnectAsync(object state = null)
        {
            // No OperationState is created for disconnects, so no dispatcher is attached and
            // events are delivered inline.
            return BeginInvoke<object>(this, Operation.Disconnect, state, new object[0]);
        }

        internal void EndDisconnect(IAsyncResult asyncResult)
        {
            EndInvoke(asyncResult, this, "Disconnect", Operation.Disconnect);
        }

        internal IAsyncResult BeginLogin(AsyncCallback callback, object callerState)
        {
            if (AuthenticationRequest == null)
                throw new InvalidOperationException("AuthenticationRequest event must be registered first.");

            // Passes null for the user name, password and key, so DoLogin takes the user-name-only
            // Authenticate path that relies on the registered handler.
            return BeginInvoke(false, this, Operation.Login, callback, callerState,
                new object[] { null, null, null, new OperationState(callerState) });
        }

        /// <summary>
        /// Asynchronously authenticates to the server using the <see cref="AuthenticationRequest"/> event.
        /// </summary>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        public Task LoginAsync(object state = null)
        {
            if (AuthenticationRequest == null)
                throw new InvalidOperationException("AuthenticationRequest event must be registered first.");

            return BeginInvoke<object>(this, Operation.Login, state,
                new object[] { null, null, null, new OperationState(state) });
        }

        internal IAsyncResult BeginLogin(string userName, AsyncCallback callback, object callerState)
        {
            if (AuthenticationRequest == null)
                throw new InvalidOperationException("AuthenticationRequest event must be registered first.");

            return BeginInvoke(false, this, Operation.Login, callback, callerState,
                new object[] { userName, null, null, new OperationState(callerState) });
        }

        /// <summary>
        /// Asynchronously authenticates the specified user using the <see cref="AuthenticationRequest"/> event.
        /// </summary>
        /// <param name="userName">User name.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        public Task LoginAsync(string userName, object state = null)
        {
            if (AuthenticationRequest == null)
                throw new InvalidOperationException("AuthenticationRequest event must be registered first.");

            return BeginInvoke<object>(this, Operation.Login, state,
                new object[] { userName, null, null, new OperationState(state) });
        }

        internal IAsyncResult BeginLogin(string userName, string password, AsyncCallback callback, object callerState)
        {
            CheckUserName(userName);

            if (password == null)
                throw new ArgumentNullException("password");

            return BeginLogin(userName, password, null, callback, callerState);
        }

        /// <summary>
        /// Asynchronously authenticates to the server using a user name and password.
        /// </summary>
        /// <param name="userName">User name.</param>
        /// <param name="password">Password.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        public Task LoginAsync(string userName, string password, object state = null)
        {
            CheckUserName(userName);

            if (password == null)
                throw new ArgumentNullException("password");

            // Delegates to the three-argument overload, whose CheckCredentials passes because the
            // password is non-null.
            return LoginAsync(userName, password, (SshPrivateKey)null, state);
        }

        internal IAsyncResult BeginLogin(string userName, SshPrivateKey privateKey, AsyncCallback callback, object callerState)
        {
            CheckUserName(userName);

            if (privateKey == null)
                throw new ArgumentNullException("privateKey");

            return BeginLogin(userName, null, privateKey, callback, callerState);
        }

        /// <summary>
        /// Asynchronously authenticates to the server using a user name and private key.
        /// </summary>
        /// <param name="userName">User name.</param>
        /// <param name="privateKey">Private key.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        public Task LoginAsync(string userName, SshPrivateKey privateKey, object state = null)
        {
            CheckUserName(userName);

            if (privateKey == null)
                throw new ArgumentNullException("privateKey");

            return LoginAsync(userName, (string)null, privateKey, state);
        }

        internal IAsyncResult BeginLogin(string userName, string password, SshPrivateKey privateKey, AsyncCallback callback, object callerState)
        {
            CheckCredentials(userName, password, privateKey);

            return BeginInvoke(false, this, Operation.Login, callback, callerState,
                new object[] { userName, password, privateKey, new OperationState(callerState) });
        }

        /// <summary>
        /// Asynchronously authenticates to the server using a user name, password and/or private key.
        /// </summary>
        /// <param name="userName">User name.</param>
        /// <param name="password">Password.</param>
        /// <param name="privateKey">Private key.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        public Task LoginAsync(string userName, string password, SshPrivateKey privateKey, object state = null)
        {
            CheckCredentials(userName, password, privateKey);

            return BeginInvoke<object>(this, Operation.Login, state,
                new object[] { userName, password, privateKey, new OperationState(state) });
        }

        internal IAsyncResult BeginLogin(SshGssApiCredentials credentials, AsyncCallback callback, object callerState)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            return BeginInvoke(false, this, Operation.LoginGssApi, callback, callerState,
                new object[] { credentials, new OperationState(callerState) });
        }

        /// <summary>
        /// Asynchronously authenticates to the server using GSSAPI credentials.
        /// </summary>
        /// <param name="credentials">GSSAPI credentials.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        public Task LoginAsync(SshGssApiCredentials credentials, object state = null)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            return BeginInvoke<object>(this, Operation.LoginGssApi, state,
                new object[] { credentials, new OperationState(state) });
        }

        /// <summary>
        /// One End method serves both login operations, so an IAsyncResult tagged Login or
        /// LoginGssApi is accepted.
        /// </summary>
        internal void EndLogin(IAsyncResult asyncResult)
        {
            EndInvoke(asyncResult, this, "Login", Operation.Login, Operation.LoginGssApi);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
        internal IAsyncResult BeginPutFiles(string localPath, string remotePath, AsyncCallback callback, object callerState)
        {
            CheckLocalPath(localPath);
            CheckRemotePath(remotePath);

            return BeginInvoke(false, this, Operation.Upload, callback, callerState,
                new object[] { localPath, remotePath, new OperationState(callerState) });
        }

        /// <summary>
        /// Asynchronously transfers files from the local host to the remote host.
        /// </summary>
        /// <param name="localPath">Local path.</param>
        /// <param name="remotePath">Remote path.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
        public Task PutFilesAsync(string localPath, string remotePath, object state = null)
        {
            CheckLocalPath(localPath);
            CheckRemotePath(remotePath);

            return BeginInvoke<object>(this, Operation.Upload, state,
                new object[] { localPath, remotePath, new OperationState(state) });
        }

        [Obsolete("PutFiles method has been deprecated and will be removed. Use Upload method instead.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        internal void EndPutFiles(IAsyncResult asyncResult)
        {
            EndInvoke(asyncResult, this, "PutFiles", Operation.Upload);
        }

        internal IAsyncResult BeginUpload(string localPath, string remotePath, AsyncCallback callback, object callerState)
        {
            CheckLocalPath(localPath);
            CheckRemotePath(remotePath);

            return BeginInvoke(false, this, Operation.Upload, callback, callerState,
                new object[] { localPath, remotePath, new OperationState(callerState) });
        }

        /// <summary>
        /// Asynchronously transfers a file or a directory tree from the local host to the remote host.
        /// </summary>
        /// <param name="localPath">Local path.</param>
        /// <param name="remotePath">Remote path.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        public Task UploadAsync(string localPath, string remotePath, object state = null)
        {
            CheckLocalPath(localPath);
            CheckRemotePath(remotePath);

            return BeginInvoke<object>(this, Operation.Upload, state,
                new object[] { localPath, remotePath, new OperationState(state) });
        }

        internal void EndUpload(IAsyncResult asyncResult)
        {
            EndInvoke(asyncResult, this, "Upload", Operation.Upload);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
        internal IAsyncResult BeginGetFiles(string remotePath, string localPath, AsyncCallback callback, object callerState)
        {
            CheckRemotePath(remotePath);
            CheckLocalPath(localPath);
            CheckNoWildcards(localPath);

            return BeginInvoke(false, this, Operation.Download, callback, callerState,
                new object[] { remotePath, localPath, new OperationState(callerState) });
        }

        /// <summary>
        /// Asynchronously transfers files from the remote host to the local host.
        /// </summary>
        /// <param name="remotePath">Remote path.</param>
        /// <param name="localPath">Local path.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        [Browsable(false)]
        [Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Task GetFilesAsync(string remotePath, string localPath, object state = null)
        {
            CheckRemotePath(remotePath);
            CheckLocalPath(localPath);
            CheckNoWildcards(localPath);

            return BeginInvoke<object>(this, Operation.Download, state,
                new object[] { remotePath, localPath, new OperationState(state) });
        }

        [Obsolete("GetFiles method has been deprecated and will be removed. Use Download method instead.", true)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void EndGetFiles(IAsyncResult asyncResult)
        {
            EndInvoke(asyncResult, this, "GetFiles", Operation.Download);
        }

        internal IAsyncResult BeginDownload(string remotePath, string localPath, AsyncCallback callback, object callerState)
        {
            CheckRemotePath(remotePath);
            CheckLocalPath(localPath);
            CheckNoWildcards(localPath);

            return BeginInvoke(false, this, Operation.Download, callback, callerState,
                new object[] { remotePath, localPath, new OperationState(callerState) });
        }

        /// <summary>
        /// Asynchronously transfers a file or a directory tree from the remote host to the local host.
        /// </summary>
        /// <param name="remotePath">Remote path.</param>
        /// <param name="localPath">Local path.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        public Task DownloadAsync(string remotePath, string localPath, object state = null)
        {
            CheckRemotePath(remotePath);
            CheckLocalPath(localPath);
            CheckNoWildcards(localPath);

            return BeginInvoke<object>(this, Operation.Download, state,
                new object[] { remotePath, localPath, new OperationState(state) });
        }

        internal void EndDownload(IAsyncResult asyncResult)
        {
            EndInvoke(asyncResult, this, "Download", Operation.Download);
        }

        internal IAsyncResult BeginCreateDirectory(string remotePath, AsyncCallback callback, object callerState)
        {
            CheckRemotePath(remotePath);

            return BeginInvoke(false, this, Operation.CreateDirectory, callback, callerState,
                new object[] { remotePath, new OperationState(callerState) });
        }

        /// <summary>
        /// Asynchronously creates a directory on the remote host.
        /// </summary>
        /// <param name="remotePath">Path of the directory to create.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation.</returns>
        public Task CreateDirectoryAsync(string remotePath, object state = null)
        {
            CheckRemotePath(remotePath);

            return BeginInvoke<object>(this, Operation.CreateDirectory, state,
                new object[] { remotePath, new OperationState(state) });
        }

        internal void EndCreateDirectory(IAsyncResult asyncResult)
        {
            EndInvoke(asyncResult, this, "CreateDirectory", Operation.CreateDirectory);
        }

        /// <summary>
        /// BeginPutFile and BeginGetFile do no up-front validation; argument errors arise inside
        /// the operation and surface through EndPutFile, EndGetFile or the faulted task.
        /// </summary>
        internal IAsyncResult BeginPutFile(Stream sourceStream, string remotePath, AsyncCallback callback, object callerState)
        {
            return BeginInvoke(false, this, Operation.PutFileStream, callback, callerState,
                new object[] { sourceStream, remotePath, new OperationState(callerState) });
        }

        /// <summary>
        /// Asynchronously uploads data from the specified stream into the remote file.
        /// </summary>
        /// <param name="sourceStream">Source stream to upload data from.</param>
        /// <param name="remotePath">Remote file path.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation; its result is the number of bytes transferred.</returns>
        public Task<long> PutFileAsync(Stream sourceStream, string remotePath, object state = null)
        {
            return BeginInvoke<long>(this, Operation.PutFileStream, state,
                new object[] { sourceStream, remotePath, new OperationState(state) });
        }

        internal IAsyncResult BeginPutFile(string localPath, string remotePath, AsyncCallback callback, object callerState)
        {
            return BeginInvoke(false, this, Operation.PutFile, callback, callerState,
                new object[] { localPath, remotePath, new OperationState(callerState) });
        }

        /// <summary>
        /// Asynchronously uploads the specified local file into the remote file.
        /// </summary>
        /// <param name="localPath">Local file path.</param>
        /// <param name="remotePath">Remote file path.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation; its result is the number of bytes transferred.</returns>
        public Task<long> PutFileAsync(string localPath, string remotePath, object state = null)
        {
            return BeginInvoke<long>(this, Operation.PutFile, state,
                new object[] { localPath, remotePath, new OperationState(state) });
        }

        /// <summary>
        /// Accepts both upload variants and unboxes the long byte count that InvokeOperation
        /// returned.
        /// </summary>
        internal long EndPutFile(IAsyncResult asyncResult)
        {
            return (long)EndInvoke(asyncResult, this, "PutFile", Operation.PutFileStream, Operation.PutFile);
        }

        internal IAsyncResult BeginGetFile(string remotePath, string localPath, AsyncCallback callback, object callerState)
        {
            return BeginInvoke(false, this, Operation.GetFile, callback, callerState,
                new object[] { remotePath, localPath, new OperationState(callerState) });
        }

        /// <summary>
        /// Asynchronously downloads the specified remote file into the local file.
        /// </summary>
        /// <param name="remotePath">Remote file path.</param>
        /// <param name="localPath">Local file path.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation; its result is the number of bytes transferred.</returns>
        public Task<long> GetFileAsync(string remotePath, string localPath, object state = null)
        {
            return BeginInvoke<long>(this, Operation.GetFile, state,
                new object[] { remotePath, localPath, new OperationState(state) });
        }

        internal IAsyncResult BeginGetFile(string remotePath, Stream outputStream, AsyncCallback callback, object callerState)
        {
            return BeginInvoke(false, this, Operation.GetFileStream, callback, callerState,
                new object[] { remotePath, outputStream, new OperationState(callerState) });
        }

        /// <summary>
        /// Asynchronously downloads the specified remote file into the stream.
        /// </summary>
        /// <param name="remotePath">Remote file path.</param>
        /// <param name="outputStream">Output stream.</param>
        /// <param name="state">Optional user-supplied state object.</param>
        /// <returns>A task that represents the operation; its result is the number of bytes transferred.</returns>
        public Task<long> GetFileAsync(string remotePath, Stream outputStream, object state = null)
        {
            return BeginInvoke<long>(this, Operation.GetFileStream, state,
                new object[] { remotePath, outputStream, new OperationState(state) });
        }

        internal long EndGetFile(IAsyncResult asyncResult)
        {
            return (long)EndInvoke(asyncResult, this, "GetFile", Operation.GetFile, Operation.GetFileStream);
        }
        #endregion

        /// <summary>
        /// SshSession subclass created by DoConnect. It keeps an OperationState only for the
        /// duration of a negotiation or authentication call, clearing it in finally. Its event
        /// overrides use that state to route the owner's BannerReceived, FingerprintCheck and
        /// AuthenticationRequest handlers through the owner's dispatcher, while handlers attached
        /// to the session's own events still run through the base methods.
        /// </summary>
        private class ScpSshSession : SshSession
        {
            private Scp _owner;
            /// <summary>
            /// Banner events use _authenticationState, since SSH servers send banners during user
            /// authentication; fingerprint checks use _negotiationState.
            /// </summary>
            private OperationState _authenticationState;
            private OperationState _negotiationState;

            public ScpSshSession(Scp scp, ISocket socket)
                : base(socket)
            {
                _owner = scp;
            }

            /// <summary>
            /// Exposes the state to the event overrides while the base Authenticate runs. As in
            /// DoLogin, a null password and key select the user-name-only overload.
            /// </summary>
            public void Authenticate(string userName, string password, SshPrivateKey privateKey, OperationState state)
            {
                _authenticationState = state;
                try
                {
                    if (password == null && privateKey == null)
                        Authenticate(userName);
                    else
                        Authenticate(userName, password, privateKey);
                }
                finally
                {
                    _authenticationState = null;
                }
            }

            public void Authenticate(SshGssApiCredentials credentials, OperationState state)
            {
                _authenticationState = state;
                try
                {
                    Authenticate(credentials);
                }
                finally
                {
                    _authenticationState = null;
                }
            }

            /// <summary>
            /// Returns false only when negotiation fails with an SshException whose SshCause data
            /// equals the marker string tested here and this is not the last attempt; DoConnect
            /// then opens a new socket and session. Success returns true. Every other error, and
            /// this one on the last attempt, propagates.
            /// </summary>
            public bool TryNegotiate(OperationState state, bool lastAttempt)
            {
                _negotiationState = state;
                try
                {
                    Negotiate();
                    return true;
                }
                catch (SshException ex)
                {
                    if (!lastAttempt && ex.Data["SshCause"] as string == "MicrosoftKeyDeriver")
                        return false;

                    throw;
                }
                finally
                {
                    _negotiationState = null;
                }
            }

            /// <summary>
            /// The owner's banner handler is posted with the authentication state, and base
            /// handling then runs so handlers attached to the session itself also see the banner.
            /// </summary>
            protected override void OnBannerReceived(SshMessageEventArgs e)
            {
                if (_owner.BannerReceived != null)
                    _owner.PostEvent<SshMessageEventArgs>(_owner.RaiseBannerReceived, e, _authenticationState);

                base.OnBannerReceived(e);
            }

            /// <summary>
            /// The owner's handler and then any handler on the session itself inspect the key,
            /// sharing one argument object, so each can set Accept. When neither exists, the key is
            /// accepted.
            /// </summary>
            protected override void OnFingerprintCheck(SshFingerprintEventArgs e)
            {
                bool handled = false;

                if (_owner.FingerprintCheck != null)
                {
                    _owner.SendEvent<SshFingerprintEventArgs>(_owner.RaiseFingerprintCheck, e, _negotiationState);
                    handled = true;
                }

                if (HasFingerprintEventHandler)
                {
                    base.OnFingerprintCheck(e);
                    handled = true;
                }

                if (!handled)
                    e.Accept = true;
            }

            /// <summary>
            /// Authentication prompts use the same two-step dispatch; when nobody handles the
            /// request it is passed over through e.Ignore instead of being answered.
            /// </summary>
            protected override void OnAuthenticationRequest(SshAuthenticationRequestEventArgs e)
            {
                bool handled = false;

                if (_owner.AuthenticationRequest != null)
                {
                    _owner.SendEvent<SshAuthenticationRequestEventArgs>(_owner.RaiseAuthenticationRequest, e, _authenticationState);
                    handled = true;
                }

                if (HasAuthenticationRequestEventHandler)
                {
                    base.OnAuthenticationRequest(e);
                    handled = true;
                }

                if (!handled)
                    e.Ignore();
            }
        }
    }
}
