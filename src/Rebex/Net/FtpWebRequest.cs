/*
 * Exposes FTP downloads and uploads through the standard WebRequest API, so that an "ftp" URI can
 * be handled like any other web request. Each transfer creates an Ftp client, copies this
 * request's options onto it, connects, logs in and switches to binary mode, then returns a stream
 * wrapped together with that client. The two fields pendingResult and ftp act as the request's
 * busy state: the Begin methods refuse to start while either is set, property setters refuse
 * changes while pendingResult is set, and the End methods clear both. All shared state is guarded
 * by locking on the request instance itself, and the event wrappers forward the client's events
 * with this request as the sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using draralor;

namespace Rebex.Net
{
    public class FtpWebRequest : WebRequest
    {
        /// <summary>
        /// The two transfer verbs this request can run; the Method property maps the accepted names
        /// onto these and reports the enum name back.
        /// </summary>
        private enum FtpMethod
        {
            RETR,
            STOR
        }

        /// <summary>
        /// Factory handed out by Creator; each call builds a fresh request for the given URI, which
        /// is the only way to reach the internal constructor from outside the assembly.
        /// </summary>
        private class FtpWebRequestCreator : System.Net.IWebRequestCreate
        {
            public System.Net.WebRequest Create(System.Uri uri)
            {
                return new FtpWebRequest(uri);
            }
        }

        /// <summary>
        /// A single shared factory instance; it holds no state, so one object can serve every URI.
        /// </summary>
        private static System.Net.IWebRequestCreate creator = new FtpWebRequest.FtpWebRequestCreator();
        private System.String contentType = default(System.String);
        /// <summary>
        /// Null means the anonymous login that ApplyRequestOptions falls back to; the Credentials
        /// setter only ever stores a NetworkCredential here.
        /// </summary>
        private System.Net.NetworkCredential credentials = default(System.Net.NetworkCredential);
        /// <summary>
        /// Starts as an FtpProxy because ApplyRequestOptions passes the proxy to the client only
        /// when it is of that type; any other IWebProxy assigned later is kept but not applied.
        /// </summary>
        private System.Net.IWebProxy proxy = new Rebex.Net.FtpProxy();
        private System.Net.WebHeaderCollection headers = default(System.Net.WebHeaderCollection);
        /// <summary>
        /// Defaults to download, so a request whose Method is never set performs a retrieve.
        /// </summary>
        private FtpWebRequest.FtpMethod method = FtpWebRequest.FtpMethod.RETR;
        private System.Uri requestUri = default(System.Uri);
        /// <summary>
        /// Milliseconds; the Timeout setter keeps this at -1 or at 1000 and above.
        /// </summary>
        private System.Int32 timeout = default(System.Int32);
        /// <summary>
        /// The client for the transfer in progress; while it is non-null, CreateFtp and the Begin
        /// methods treat the request as busy.
        /// </summary>
        private Rebex.Net.Ftp ftp = default(Rebex.Net.Ftp);
        /// <summary>
        /// The async operation object returned by a Begin call; while it is set, property setters
        /// throw and ApplyRequestOptions skips copying the timeout.
        /// </summary>
        private draralor.ammef pendingResult = default(draralor.ammef);
        private System.EventHandler<Rebex.Net.FtpResponseReadEventArgs> responseRead = default(System.EventHandler<Rebex.Net.FtpResponseReadEventArgs>);

        /// <summary>
        /// Occurs when a response is read from the FTP server.
        /// </summary>
		/// <seealso cref="Rebex.Net.FtpResponseReadEventArgs"/>
        public event System.EventHandler<Rebex.Net.FtpResponseReadEventArgs> ResponseRead
        {
            add
            {
                // Lock-free subscribe: combine the handler with a snapshot of the field, then swap
                // it in only if the field still holds that snapshot. If another thread changed the
                // field in between, CompareExchange returns the newer list and the loop retries
                // with it, so no subscription is lost.
                System.EventHandler<Rebex.Net.FtpResponseReadEventArgs> d = responseRead;
                System.EventHandler<Rebex.Net.FtpResponseReadEventArgs> a = default(System.EventHandler<Rebex.Net.FtpResponseReadEventArgs>);
                do
                {
                    a = d;
                    System.EventHandler<Rebex.Net.FtpResponseReadEventArgs> b = (System.EventHandler<Rebex.Net.FtpResponseReadEventArgs>)
                    System.Delegate.Combine(a, value);
                    // The same compare-and-swap loop is used for removal and for the other three
                    // events below.
                    d = System.Threading.Interlocked.CompareExchange(ref responseRead, b, a);
                } while ((System.Object) d != (System.Object) a);
            }
            remove
            {
                System.EventHandler<Rebex.Net.FtpResponseReadEventArgs> d = responseRead;
                System.EventHandler<Rebex.Net.FtpResponseReadEventArgs> a = default(System.EventHandler<Rebex.Net.FtpResponseReadEventArgs>);
                do
                {
                    a = d;
                    System.EventHandler<Rebex.Net.FtpResponseReadEventArgs> b = (System.EventHandler<Rebex.Net.FtpResponseReadEventArgs>)
                    System.Delegate.Remove(a, value);
                    d = System.Threading.Interlocked.CompareExchange(ref responseRead, b, a);
                } while ((System.Object) d != (System.Object) a);
            }
        }

        private System.EventHandler<Rebex.Net.FtpCommandSentEventArgs> commandSent = default(System.EventHandler<Rebex.Net.FtpCommandSentEventArgs>);

        /// <summary>
        /// Occurs when a command is sent to the FTP server.
        /// </summary>
		/// <remarks>
		/// You can change the values of <see cref="Rebex.Net.FtpCommandSentEventArgs.Command"/> and <see cref="Rebex.Net.FtpCommandSentEventArgs.Parameter"/>
		/// to modify the command being sent to the FTP server.
		/// </remarks>
		/// <seealso cref="Rebex.Net.FtpResponseReadEventArgs"/>
        public event System.EventHandler<Rebex.Net.FtpCommandSentEventArgs> CommandSent
        {
            add
            {
                System.EventHandler<Rebex.Net.FtpCommandSentEventArgs> d = commandSent;
                System.EventHandler<Rebex.Net.FtpCommandSentEventArgs> a = default(System.EventHandler<Rebex.Net.FtpCommandSentEventArgs>);
                do
                {
                    a = d;
                    System.EventHandler<Rebex.Net.FtpCommandSentEventArgs> b = (System.EventHandler<Rebex.Net.FtpCommandSentEventArgs>)
                    System.Delegate.Combine(a, value);
                    d = System.Threading.Interlocked.CompareExchange(ref commandSent, b, a);
                } while ((System.Object) d != (System.Object) a);
            }
            remove
            {
                System.EventHandler<Rebex.Net.FtpCommandSentEventArgs> d = commandSent;
                System.EventHandler<Rebex.Net.FtpCommandSentEventArgs> a = default(System.EventHandler<Rebex.Net.FtpCommandSentEventArgs>);
                do
                {
                    a = d;
                    System.EventHandler<Rebex.Net.FtpCommandSentEventArgs> b = (System.EventHandler<Rebex.Net.FtpCommandSentEventArgs>)
                    System.Delegate.Remove(a, value);
                    d = System.Threading.Interlocked.CompareExchange(ref commandSent, b, a);
                } while ((System.Object) d != (System.Object) a);
            }
        }

        private System.EventHandler<Rebex.Net.FtpStateChangedEventArgs> stateChanged = default(System.EventHandler<Rebex.Net.FtpStateChangedEventArgs>);

        /// <summary>
        /// Occurs when the FTP client changes state.
		/// </summary>
		/// <seealso cref="Rebex.Net.FtpState"/>
		/// <seealso cref="Rebex.Net.FtpStateChangedEventArgs"/>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public event System.EventHandler<Rebex.Net.FtpStateChangedEventArgs> StateChanged
        {
            add
            {
                System.EventHandler<Rebex.Net.FtpStateChangedEventArgs> d = stateChanged;
                System.EventHandler<Rebex.Net.FtpStateChangedEventArgs> a = default(System.EventHandler<Rebex.Net.FtpStateChangedEventArgs>);
                do
                {
                    a = d;
                    System.EventHandler<Rebex.Net.FtpStateChangedEventArgs> b = (System.EventHandler<Rebex.Net.FtpStateChangedEventArgs>)
                    System.Delegate.Combine(a, value);
                    d = System.Threading.Interlocked.CompareExchange(ref stateChanged, b, a);
                } while ((System.Object) d != (System.Object) a);
            }
            remove
            {
                System.EventHandler<Rebex.Net.FtpStateChangedEventArgs> d = stateChanged;
                System.EventHandler<Rebex.Net.FtpStateChangedEventArgs> a = default(System.EventHandler<Rebex.Net.FtpStateChangedEventArgs>);
                do
                {
                    a = d;
                    System.EventHandler<Rebex.Net.FtpStateChangedEventArgs> b = (System.EventHandler<Rebex.Net.FtpStateChangedEventArgs>)
                    System.Delegate.Remove(a, value);
                    d = System.Threading.Interlocked.CompareExchange(ref stateChanged, b, a);
                } while ((System.Object) d != (System.Object) a);
            }
        }

        private System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs> transferProgress = default(System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs>);

        /// <summary>
        /// Occures when a data portion has been transferred during an upload or download operation.
		/// </summary>
		/// <seealso cref="Rebex.Net.FtpTransferProgressEventArgs"/>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public event System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs> TransferProgress
        {
            add
            {
                System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs> d = transferProgress;
                System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs> a = default(System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs>);
                do
                {
                    a = d;
                    System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs> b = (System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs>)
                    System.Delegate.Combine(a, value);
                    d = System.Threading.Interlocked.CompareExchange(ref transferProgress, b, a);
                } while ((System.Object) d != (System.Object) a);
            }
            remove
            {
                System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs> d = transferProgress;
                System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs> a = default(System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs>);
                do
                {
                    a = d;
                    System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs> b = (System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs>)
                    System.Delegate.Remove(a, value);
                    d = System.Threading.Interlocked.CompareExchange(ref transferProgress, b, a);
                } while ((System.Object) d != (System.Object) a);
            }
        }

        /// <summary>
        /// Read only when CreateFtp builds a client, so a writer assigned after a transfer has
        /// started does not reach that transfer's client.
        /// </summary>
        private ILogWriter logWriter = default(ILogWriter);

		/// <summary>
		/// Gets or sets an <see cref="ILogWriter"/> instance to
		/// which FTP responses sent by the underlying <see cref="Ftp"/>
		/// will be logged.		
		/// </summary>
		public virtual ILogWriter LogWriter
		{
			get { return logWriter; }
			set { logWriter = value; }
		}

        private Rebex.Net.TlsParameters tlsParameters = new Rebex.Net.TlsParameters();

        /// <summary>
        /// TLS parameters.
        /// </summary>
        /// <remarks>
        /// TLS parameters for establishing a secure connection when the <see cref="SslMode"/>
        /// property is set to other value than <b>SslMode.None</b>.
        /// </remarks>
        /// <seealso cref="Rebex.Net.Ftp.TlsParameters"/>
        public TlsParameters TlsParameters
        {
            get { return tlsParameters; }
            set
            {
                // Null is replaced with default parameters so that ApplyRequestOptions never
                // passes null to DoConnect.
                if (value == null)
                    value = new TlsParameters();
                tlsParameters = value;
            }
        }

        /// <summary>
        /// Passed to DoConnect next to sslMode; only the obsolete Security setter sets it to
        /// anything other than Any.
        /// </summary>
        private Rebex.Net.FtpSecureUpgradeType secureUpgradeType = Rebex.Net.FtpSecureUpgradeType.Any;
        private SslMode sslMode = default(SslMode);
        /// <summary>
        /// Secure Socket Layer mode.
        /// </summary>
        /// <seealso cref="Rebex.Net.Ftp.SslMode"/>
        public SslMode SslMode
        {
            get { return sslMode; }
            set
            {
                sslMode = value;
                // Setting the mode always resets the upgrade type, so assigning SslMode after
                // Security = TumbleweedTunnel drops the tunnel choice.
                secureUpgradeType = FtpSecureUpgradeType.Any;
            }
        }

        /// <summary>
        /// Security protocol used by the underlying control.
        /// </summary>
        /// <seealso cref="Rebex.Net.Ftp.SslMode"/>
        /// <seealso cref="Rebex.Net.FtpSecurity"/>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        [System.Obsolete(
            "This enum has been deprecated and will be removed. Use SslMode instead.",
            true)]
        public FtpSecurity Security
        {
            get
            {
                // The tunnel is stored as Explicit plus a special upgrade type, so only that
                // combination is reported back as TumbleweedTunnel. Every other value is cast
                // straight from SslMode, which relies on the two enums sharing numeric values.
                if (sslMode == SslMode.Explicit && secureUpgradeType == FtpSecureUpgradeType.TumbleweedTunnel)
                    return FtpSecurity.TumbleweedTunnel;
                else
                    return (FtpSecurity)sslMode;
            }
            set
            {
                switch (value)
                {
                    // Returns early so that the reset to Any below does not undo the tunnel
                    // upgrade type.
                    case FtpSecurity.TumbleweedTunnel:
                        sslMode = SslMode.Explicit;
                        secureUpgradeType = FtpSecureUpgradeType.TumbleweedTunnel;
                        return;
                    default:
                        sslMode = (SslMode)value;
                        break;
                }
                // Every non-tunnel value clears any earlier tunnel choice.
                secureUpgradeType = FtpSecureUpgradeType.Any;
            }
        }


        /// <summary>
        /// A null URI is rejected at once because Host, Port and PathAndQuery are read from it
        /// during every transfer.
        /// </summary>
        internal FtpWebRequest(System.Uri uri)
        {
            if (uri == null)
                throw new System.ArgumentNullException(
                    "uri");

            contentType = null;
            credentials = null;
            headers = new System.Net.WebHeaderCollection();
            method = FtpWebRequest.FtpMethod.RETR;
            requestUri = uri;
            // 60000 ms, a one-minute default that is applied only to synchronous transfers.
            timeout = 60000;
        }

        /// <summary>
        /// Attached to the client in CreateFtp; it re-raises the event with this request as the
        /// sender. The four handlers below follow the same pattern.
        /// </summary>
        private void OnResponseRead(System.Object sender, Rebex.Net.FtpResponseReadEventArgs e)
        {
            if (responseRead != null)
            {
                responseRead(this, e);
            }
        }

        private void OnCommandSent(System.Object sender, Rebex.Net.FtpCommandSentEventArgs e)
        {
            if (commandSent != null)
            {
                commandSent(this, e);
            }
        }

        private void OnStateChanged(System.Object sender, Rebex.Net.FtpStateChangedEventArgs e)
        {
            if (stateChanged != null)
            {
                stateChanged(this, e);
            }
        }

        private void OnTransferProgress(System.Object sender, Rebex.Net.FtpTransferProgressEventArgs e)
        {
            if (transferProgress != null)
            {
                transferProgress(this, e);
            }
        }


        /// <summary>
        /// Gets the creator instance for an FTP request.
        /// </summary>
        public static System.Net.IWebRequestCreate Creator
        {
            get { return creator; }
        }

        /// <summary>
        /// Gets or sets a value indicating the length of the request data to be sent.
        /// </summary>
        /// <remarks>
        /// This property is not supported and throws <see cref="NotSupportedException"/> every time it is accessed.
        /// </remarks>
        /// <exception cref="NotSupportedException">Any access to this property.</exception>
        public override long ContentLength
        {
            // Both accessors throw, so code that sets ContentLength before uploading, as is usual
            // for HTTP requests, fails here.
            get { throw new System.NotSupportedException(draralor.licmh.cubxy("FtpWebRequest does not support {0}.", "ContentLength")); }
            set { throw new System.NotSupportedException(draralor.licmh.cubxy("FtpWebRequest does not support {0}.", "ContentLength")); }
        }

        /// <summary>
        /// Gets or sets the Multipurpose Internet Mail Extension (MIME) type of the FTP request.
        /// </summary>
        public override string ContentType
        {
            get { return contentType; }
            set { contentType = value; }
        }

        /// <summary>
        /// Gets or sets the network credentials used to authenticate the request with the Internet resource.
        /// </summary>
        /// <exception cref="InvalidOperationException">if a FTP request already exists.</exception>
        /// <exception cref="NotSupportedException">if the credential type is not <see cref="NetworkCredential"/>.</exception>
        public override System.Net.ICredentials Credentials
        {
            get { return credentials; }
            set
            {
                lock (this)
                {
                    // Null is allowed and means an anonymous login; any other credential type is
                    // rejected before the pending check runs.
                    if (value != null)
                    {
                        if (!(value is System.Net.NetworkCredential))
                            throw new System.NotSupportedException("Unsupported credential type.");
                    }
                    // throws if a transfer is in progress
                    EnsureNoPendingOperation();
                    // Nested inside lock(this), which EnsureNoPendingOperation enters again. This
                    // works because Monitor locks are re-entrant for the same thread.
                    credentials = (System.Net.NetworkCredential)value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the proxy to use for this FTP request.
        /// </summary>
        public override System.Net.IWebProxy Proxy
        {
            get { return proxy; }
            set
            {
                // Null is refused, so ApplyRequestOptions never sees a null proxy.
                if (value == null)
                    throw new System.ArgumentNullException("value");
                proxy = value;
            }
        }

        /// <summary>
        /// Gets or sets the collection of header name/value pairs associated with the request.
        /// </summary>
        public override System.Net.WebHeaderCollection Headers
        {
            get { return headers; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("value");

                // Like Credentials and Method, the headers cannot be replaced while an async
                // operation is pending. A null value is rejected before the lock is taken.
                lock (this)
                {
                    EnsureNoPendingOperation();
                    headers = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the command to send to the FTP server.
        /// </summary>
        /// <exception cref="InvalidOperationException">if a FTP request already exists.</exception>
        public override System.String Method
        {
            get
            {
                // Returns the enum name, so after setting "GET" this returns "RETR" and after
                // "put" it returns "STOR".
                return method.ToString().ToUpperInvariant();
            }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("value");

                lock (this)
                {
                    EnsureNoPendingOperation();
                    // The comparison ignores case: "get" and "RETR" both select download, while
                    // any other verb, such as "DELE", throws.
                    switch (value.ToUpperInvariant())
                    {
                        case "GET":
                        case "RETR":
                            method = FtpWebRequest.FtpMethod.RETR;
                            break;
                        case "PUT":
                        case "STOR":
                            method = FtpWebRequest.FtpMethod.STOR;
                            break;
                        default:
                            throw new System.ArgumentException(
                                draralor.licmh.cubxy("Unsupported verb-type.", value));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="System.Boolean"/> value that indicates
        /// whether to pre-authenticate the request.
        /// </summary>
        public override System.Boolean PreAuthenticate
        {
            // Always reports false and discards whatever is assigned.
            get { return false; }
            set { }
        }

        /// <summary>
        /// Gets the URI associated with this FTP request.
        /// </summary>
        public override System.Uri RequestUri
        {
            get { return requestUri; }
        }

        /// <summary>
        /// Gets or sets the time-out value for the FTP request in milliseconds.
        /// </summary>
        public override System.Int32 Timeout
        {
            get { return timeout; }
            set
            {
                // Values are normalised. For example, -5 throws the exception built by cpbwk, 0
                // becomes -1, 500 becomes 1000, and 1500 is kept as it is.
                if (value < -1)
                {
                    throw draralor.zjdis.cpbwk(
                        "value",
                        value,
                        "Timeout is out of range of valid values.");
                }
                else if (value < 1)
                {
                    // Zero is folded into -1, so -1 is the only value below 1 that is ever stored.
                    value = -1;
                }
                else if (value < 1000)
                {
                    // Positive values under one second are raised to 1000 ms.
                    value = 1000;
                }

                timeout = value;
            }
        }

        /// <summary>
        /// Throws an <see cref="System.InvalidOperationException"/> if some operation is pending
        /// and the FTP request properties cannot be changed.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">if an another operation is pending.</exception>
        private void EnsureNoPendingOperation()
        {
            bool lockTaken = false;
            try
            {
                // Takes the same monitor that the callers already hold; the lockTaken flag ensures
                // Exit runs only if Enter succeeded. Only pendingResult is checked, so a
                // synchronous transfer holding ftp does not block setters.
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (pendingResult != null)
                    throw new System.InvalidOperationException("Cannot set the property while operation is pending.");
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Creates an underlying <see cref="Ftp"/> object if one doesn't exist already.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">if an another operation is pending.</exception>
        private void CreateFtp()
        {
            // This guard is what prevents a second synchronous transfer from running on the same
            // request while the first one still owns a client.
            if (ftp != null)
                throw new System.InvalidOperationException("Another operation is pending.");

            ftp = new Ftp();
            // The log writer is copied now, and later changes to LogWriter are not seen by this
            // client.
            ftp.LogWriter = logWriter;
            // These four subscriptions route the client's events through the On* methods to this
            // request's own subscribers.
            ftp.ResponseRead += new System.EventHandler<Rebex.Net.FtpResponseReadEventArgs>(this.OnResponseRead);
            ftp.CommandSent += new System.EventHandler<Rebex.Net.FtpCommandSentEventArgs>(this.OnCommandSent);
            ftp.TransferProgress += new System.EventHandler<Rebex.Net.FtpTransferProgressEventArgs>(this.OnTransferProgress);
            ftp.StateChanged += new System.EventHandler<Rebex.Net.FtpStateChangedEventArgs>(this.OnStateChanged);
        }

        public override void Abort()
        {
            Ftp ftpToAbort = null;

            lock (this)
            {
                // Aborting is possible only while both an async operation and a client exist.
                // Synchronous calls never set pendingResult, so in that case this returns without
                // doing anything.
                if ((pendingResult == null) || (ftp == null))
                    return;

                ftpToAbort = ftp;
                // The field is cleared under the lock so that only one caller gets the client, and
                // Abort runs outside the lock so it cannot block other members waiting on this
                // request.
                ftp = null;
            }

            // The client is aborted outside the lock so that code waiting on the monitor is not
            // held up.
            ftpToAbort.Abort();
        }

        public override System.IAsyncResult BeginGetRequestStream(
            System.AsyncCallback callback,
            System.Object state)
        {
            lock (this)
            {
                // Refuses to start if an async operation is pending or a client exists, and only
                // uploads may ask for a request stream.
                if ((pendingResult != null) || (ftp != null))
                    throw new System.InvalidOperationException("Another operation is pending.");
                if (method != FtpWebRequest.FtpMethod.STOR)
                    throw new System.Net.ProtocolViolationException(
                        "Cannot send data with this verb-type.");
            }

            // The operation object is built with this request, the uczkf value, and the caller's
            // callback and state, then its qpagj is called. The same object is returned and later
            // matched in EndGetRequestStream.
            pendingResult = new draralor.ammef(
                this,
                draralor.yxraz.uczkf,
                callback,
                state);
            pendingResult.qpagj();

            return pendingResult;
        }

        public override System.IO.Stream EndGetRequestStream(System.IAsyncResult asyncResult)
        {
            draralor.ammef ao = (asyncResult as draralor.ammef);
            // Only the exact object returned by the matching Begin call on this request is
            // accepted.
            if (ao == null || pendingResult != ao)
                throw new System.ArgumentException(
                    draralor.licmh.cubxy("The IAsyncResult object supplied to End{0} was not returned from the corresponding Begin{0} method on this class.", "GetRequestStream"));

            // The ehlji call yields either the upload stream or an Exception object, and the code
            // below tells the two apart.
            System.Object result = ao.ehlji(
                this,
                draralor.yxraz.uczkf);

            // Both fields are cleared before the result is examined, so the request is free again
            // even when the operation failed.
            lock (this)
            {
                pendingResult = null;
                ftp = null;
            }

            System.Exception th = (result as System.Exception);
            if (th != null)
            {
                // FTP errors are rethrown as the exception produced by elgnr, and any other
                // failure is wrapped in a WebException with status RequestCanceled.
                if (th is Rebex.Net.FtpException)
                    throw ((Rebex.Net.FtpException)th).elgnr();
                throw new System.Net.WebException("Asynchronous call exception.", th, System.Net.WebExceptionStatus.RequestCanceled, null);
            }

            return (draralor.wghot)result; // throws InvalidCastException, which is desired
        }

        public override System.IO.Stream GetRequestStream()
        {
            lock (this)
            {
                // Checking the verb and creating the client happen under one lock, so two threads
                // cannot both pass the ftp-is-null test in CreateFtp.
                if (method != FtpWebRequest.FtpMethod.STOR)
                    throw new System.Net.ProtocolViolationException("Cannot send data with this verb-type.");
                CreateFtp();
            }

            System.IO.Stream handedStream = null;

            try
            {
                // Connects and logs in before the stream is requested; a failure here leaves
                // handedStream null, and the finally block cleans up.
                ApplyRequestOptions();

                // Only the path and query of the URI name the remote file, because host and port
                // were already used to connect.
                handedStream = ftp.GetUploadStream(requestUri.PathAndQuery);
                return new draralor.wghot(handedStream, ftp);
            }
            catch (Rebex.Net.FtpException ex)
            {
                // Thrown from a catch clause, so the general catch below does not wrap it again.
                throw ex.elgnr();
            }
            catch (System.Exception ex)
            {
                // Any other failure, including errors during connect or login that are not
                // FtpException, is reported as a ConnectFailure WebException.
                throw new System.Net.WebException(ex.Message, ex, System.Net.WebExceptionStatus.ConnectFailure, null);
            }
            finally
            {
                // On failure the client is disposed and cleared so the request can be tried again.
                // On success ftp stays set and stays paired with the returned wrapper, so later
                // synchronous calls on this request throw "Another operation is pending."
                if (handedStream == null)
                {
                    lock (this)
                    {
                        if (ftp != null)
                        {
                            ftp.Dispose();
                            ftp = null;
                        }
                    }
                }
            }
        }

        public override System.IAsyncResult BeginGetResponse(
            System.AsyncCallback callback,
            System.Object state)
        {
            lock (this)
            {
                if ((pendingResult != null) || (ftp != null))
                    throw new System.InvalidOperationException("Another operation is pending.");
            }

            pendingResult = new draralor.ammef(
                this,
                draralor.yxraz.twonq,
                callback,
                state);
            pendingResult.qpagj();
            return pendingResult;
        }

        public override System.Net.WebResponse EndGetResponse(System.IAsyncResult asyncResult)
        {
            draralor.ammef ao = (asyncResult as draralor.ammef);
            if (ao == null || pendingResult != ao)
                throw new System.ArgumentException(
                    draralor.licmh.cubxy("The IAsyncResult object supplied to End{0} was not returned from the corresponding Begin{0} method on this class.", "GetResponse"));

            System.Object result = ao.ehlji(
                this,
                draralor.yxraz.twonq);

            lock (this)
            {
                pendingResult = null;
                ftp = null;
            }

            System.Exception th = (result as System.Exception);
            if (th != null)
            {
                if (th is Rebex.Net.FtpException)
                    throw ((Rebex.Net.FtpException)th).elgnr();
                throw new System.Net.WebException("Asynchronous call exception.", th, System.Net.WebExceptionStatus.RequestCanceled, null);
            }

            return (Rebex.Net.FtpWebResponse)result; // throws InvalidCastException, which is desired
        }

        public override System.Net.WebResponse GetResponse()
        {
            lock (this)
            {
                // For an upload request, GetResponse returns an empty read-only response at once,
                // without creating a client or contacting the server.
                if (method == FtpWebRequest.FtpMethod.STOR)
                {
                    return new FtpWebResponse(new MemoryStream(new byte[0], false), requestUri);
                }

                if (method != FtpWebRequest.FtpMethod.RETR)
                    throw new System.Net.ProtocolViolationException("Cannot send data with this verb-type.");
                CreateFtp();
            }

            System.IO.Stream hnReadStream = null;

            try
            {
                ApplyRequestOptions();

                // Opens the download and hands both the stream and the client to the wrapper,
                // which the response then exposes through GetResponseStream.
                hnReadStream = ftp.GetDownloadStream(requestUri.PathAndQuery);
                return new FtpWebResponse(new draralor.wghot(hnReadStream, ftp), requestUri);
            }
            catch (Rebex.Net.FtpException ex)
            {
                throw ex.elgnr();
            }
            catch (System.Exception ex)
            {
                throw new System.Net.WebException(ex.Message, ex, System.Net.WebExceptionStatus.ConnectFailure, null);
            }
            finally
            {
                // This is the same cleanup as in GetRequestStream: the client is kept only when a
                // download stream was actually obtained.
                if (hnReadStream == null)
                {
                    lock (this)
                    {
                        if (ftp != null)
                        {
                            ftp.Dispose();
                            ftp = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assigns request options to the underlying FTP control.
        /// </summary>
        private void ApplyRequestOptions()
        {
            // The timeout is copied only on the synchronous path, so async transfers leave the
            // client with its own timeout.
            if (pendingResult == null)
                ftp.Timeout = Timeout;

            // The proxy is applied only when it is an FtpProxy; other IWebProxy implementations
            // are ignored here.
            if (proxy is Rebex.Net.FtpProxy)
                ftp.Proxy = (Rebex.Net.FtpProxy)proxy;

            // The steps run in a fixed order: connect with the URI's host and port and the TLS
            // settings, then log in, then choose the transfer type. Each step needs the one before
            // it to have succeeded.
            ftp.DoConnect(requestUri.Host, requestUri.Port, tlsParameters, sslMode, secureUpgradeType);

            System.String username, password;
            // With no credentials set, the request logs in as user "anonymous" with password
            // "guest".
            if (credentials == null)
            {
                username = "anonymous";
                password = "guest";
            }
            else
            {
                username = credentials.UserName;
                password = credentials.Password;

            }
            ftp.Login(username, password);

            // Binary mode is set after login and before the stream is opened, so file bytes are
            // transferred without line-ending conversion.
            ftp.TransferType = Rebex.Net.FtpTransferType.Binary;
        }
    }
}
