using System;
using Rebex;
using Rebex.Net;
using Rebex.IO;
using Rebex.Security.Certificates;
using System.ComponentModel;

namespace Rebex.Net
{
    /// <summary>
    /// Implements the SFTP (SSH File Transfer Protocol) client.
    /// </summary>
    public partial class Sftp : Rebex.Net.NetworkSession, Rebex.Net.IFtp, System.IDisposable
    {
        private LinkProcessingMode hitzh(SftpBatchTransferOptions transferOptions)
        {
            bool skipLinks = (transferOptions & SftpBatchTransferOptions.SkipLinks) == SftpBatchTransferOptions.SkipLinks;
            bool throwExceptionOnLinks = (transferOptions & SftpBatchTransferOptions.ThrowExceptionOnLinks) == SftpBatchTransferOptions.ThrowExceptionOnLinks;

            // The two link options are mutually exclusive. If neither is set, links are followed.
            if (skipLinks && throwExceptionOnLinks) throw new ArgumentException("Cannot set both SkipLinks and ThrowExceptionOnLinks.", "transferOptions");
            if (skipLinks) return LinkProcessingMode.SkipLinks;
            if (throwExceptionOnLinks) return LinkProcessingMode.ThrowExceptionOnLinks;
            return LinkProcessingMode.FollowLinks;
        }

        internal char[] xwqbw()
        {
            // For a Windows server type, both "/" and "\" count as separators. Every call
            // returns a new array.
            if (ServerType == SftpServerType.Windows) return new char[] { '/', '\\' };
            return new char[] { '/' };
        }

        /// <summary>
        /// Helper method which creates and initializes new progress event arguments.
        /// </summary>
        private draralor.iifoc wyhmz(TransferAction transferAction, string remotePath, string localPath)
        {
            return draralor.iifoc.ewlsg(transferAction, remotePath, localPath, xwqbw());
        }

        /// <summary>
        /// Helper method which creates and initializes new progress event arguments.
        /// </summary>
        private draralor.iifoc nqpac(TransferAction transferAction, string remotePath, System.IO.Stream localStream)
        {
            // This overload applies the DisableProgressPercentage setting.
            return draralor.iifoc.cqthk(transferAction, remotePath, localStream, ytitm.DisableProgressPercentage, xwqbw());
        }

        /// <summary>
        /// Helper method which creates and initializes new progress event arguments.
        /// </summary>
        private draralor.iifoc yqnjg(string remotePath)
        {
            return draralor.iifoc.uqppg(remotePath, xwqbw());
        }

        /// <summary>
        /// Helper method which creates and initializes new progress event arguments.
        /// </summary>
        private draralor.iifoc kdyom(string remotePath)
        {
            return draralor.iifoc.iqeiq(remotePath, xwqbw());
        }

        /// <summary>
        /// An explicit EnableBrokenDirectoryStatWorkaround setting always wins. Without one, the
        /// workaround is enabled only for the server type assigned to "DataPowerSSH"
        /// identifications.
        /// </summary>
        private bool mmnyv()
        {
            if (ytitm.EnableBrokenDirectoryStatWorkaround.HasValue)
            {
                return ytitm.EnableBrokenDirectoryStatWorkaround.Value;
            }
            else
            {
                return this.exjhx == draralor.aursy.bnpmz;
            }
        }

        #region IAsyncResult control

        private static IAsyncResult jygnl(bool abortable, Sftp server, Sftp.cda operation, AsyncCallback callback, object asyncState, params object[] progressArgs)
        {
            // find progress update reporter
            OperationState progressUpdate = null;

            // The reporter is looked up only when a server is given. This keeps progressUpdate
            // null whenever server is null, so the server.runningOperations locks below are never reached with
            // a null server.
            if (server != null)
            {
                // The first OperationState found in progressArgs becomes the reporter, and any later ones
                // are ignored.
                foreach (object o in progressArgs)
                {
                    progressUpdate = o as OperationState;
                    if (progressUpdate != null)
                        break;
                }
            }

            if (progressUpdate != null)
            {
                // The reporter is registered in runningOperations before launch, so AbortTransfer can find and
                // flag the operation while it runs.
                progressUpdate.Dispatcher = draralor.lvbvn.diwun();

                lock (server.runningOperations)
                {
                    server.runningOperations.Add(progressUpdate);
                }
            }

            bool launched = false;
            try
            {
                draralor.ihbta result = new draralor.ihbta(
                    abortable, new draralor.ihbta.AsyncFlowHandler(InvokeAsyncMethod), server, operation, progressUpdate, callback, asyncState, progressArgs);
                result.StartAsyncOperation();
                launched = true;
                return result;
            }
            catch
            {
                // If launch fails, the reporter is detached here. The finally block then
                // unregisters it because launched is still false. After a successful return,
                // launched is true and the reporter stays registered until EndOperation.
                if (progressUpdate != null)
                {
                    progressUpdate.Dispatcher = null;
                }
                throw;
            }
            finally
            {
                // if the operation wasn't succesfully launched, remove the progress update from the server
                if (!launched && progressUpdate != null)
                {
                    lock (server.runningOperations)
                    {
                        server.runningOperations.Remove(progressUpdate);
                    }
                }
            }
        }

        private static object EndOperation(IAsyncResult ar, Sftp server, string component, out Exception exception, params Enum[] progressTypes)
        {
            var result = draralor.ihbta.jcdgd(ar, server, component, progressTypes);

            // remove progress update from the server
            if (server != null)
            {
                // The reporter is unregistered once the result is collected, so later
                // AbortTransfer calls no longer see the operation.
                var progressUpdate = result.nurdz as OperationState;
                if (progressUpdate != null)
                {
                    progressUpdate.Dispatcher = null;
                    lock (server.runningOperations)
                    {
                        server.runningOperations.Remove(progressUpdate);
                    }
                }
            }

            exception = result.weelf;
            SftpException se = exception as SftpException;
            // In this overload an aborted SftpException is reported as an
            // OperationCanceledException that wraps the original.
            if (se != null && se.Status == SftpExceptionStatus.OperationAborted)
            {
                exception = new OperationCanceledException(se.Message, se);
            }

            return result.ibmcj;
        }

        private static object EndOperation(IAsyncResult ar, Sftp server, string component, params Enum[] progressTypes)
        {
            Exception exception;
            object returnValue = EndOperation(ar, server, component, out exception, progressTypes);
            if (exception != null)
            {
                // This reverses the translation above. A cancellation that has an inner exception
                // becomes an SftpException with OperationAborted. A cancellation without an inner
                // exception falls through to the AsyncError wrapping.
                OperationCanceledException oce = exception as OperationCanceledException;
                if (oce != null)
                {
                    if (oce.InnerException != null)
                    {
                        exception = new SftpException(oce.Message, oce.InnerException, SftpExceptionStatus.OperationAborted);
                    }
                }

                SftpException se = exception as SftpException;
                if (se != null)
                {
                    // The SftpException is rewrapped so that it is raised from the End call.
                    throw new SftpException(se);
                }
                else
                {
                    throw new SftpException("Asynchronous call exception.", exception, SftpExceptionStatus.AsyncError);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns false for every state and operation.
        /// </summary>
        private static bool NeverMatches(object state, Sftp.cda operation)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Aborts asynchronous operations
        /// with the specified state object.
        /// </summary>
        /// <param name="state">A user-defined state object of an operation.</param>
        /// <remarks>
        /// <este>AbortTransfer</este> method aborts asynchronous operations started with
        /// <see cref="O:Rebex.Net.Sftp.Beginxxx"/> method set with the same state object specified in the <paramref name="state"/> parameter.
        ///
        /// <para>When <see cref="O:Rebex.Net.Sftp.Beginxxx"/> does not complete synchronously, the caller can wait for the operation to
        /// finish by calling the matching <see cref="O:Rebex.Net.Sftp.Endxxx"/> method exactly once. <see cref="O:Rebex.Net.Sftp.Endxxx"/> will block until
        /// the asynchronous operation completes (or in this case, aborts).</para>
        /// <para>When an operation is aborted, the session is left in a stable state, it is not affected by the abort.</para>
        /// </remarks>
        public void AbortTransfer(object state)
        {
            bool found = false;

            // A null state matches every registered operation. Otherwise each operation's state is
            // compared with state.Equals.
            lock (this.sessionLock)
            {
                foreach (OperationState pu in this.runningOperations)
                {
                    if (state != null && !state.Equals(pu.TransferId))
                        continue;

                    labne(LogLevel.Info, "Info", "Operation [{0}] scheduled to abort.", new object[] { pu.TransferId });
                    // Aborting only sets the flag and does not wait. The matching End call is what
                    // blocks until the operation stops.
                    pu.sclaa = true;
                    found = true;
                }
            }

            // This message is also logged when no operations are registered at all.
            if (!found)
            {
                betvz(LogLevel.Info, "Info", "Not aborting, state not found.");
            }
        }

        /// <summary>
        /// Aborts all asynchronous operations.
        /// </summary>
        /// <remarks>
        /// <este>AbortTransfer</este> method aborts all asynchronous operations started with
        /// <see cref="O:Rebex.Net.Sftp.Beginxxx"/> method.
        ///
        /// <para>When <see cref="O:Rebex.Net.Sftp.Beginxxx"/> does not complete synchronously, the caller can wait for the operation to
        /// finish by calling the matching <see cref="O:Rebex.Net.Sftp.Endxxx"/> method exactly once. <see cref="O:Rebex.Net.Sftp.Endxxx"/> will block until
        /// the asynchronous operation completes (or in this case, aborts).</para>
        /// <para>When an operation is aborted, the session is left in a stable state, it is not affected by the abort.</para>
        /// </remarks>
        public void AbortTransfer()
        {
            AbortTransfer(null);
        }

        #region IFtp methods

        /// <summary>
        /// Connects to the specified IP address or host name.
        /// </summary>
        [Rebex.Utils.AsyncMethod]
        public void Connect(string serverName)
        {
            ConnectCore(serverName, Sftp.DefaultPort, null);
        }

        /// <summary>
        /// Connects to the specified port on the specified IP address or host name.
        /// </summary>
        [Rebex.Utils.AsyncMethod]
        public void Connect(string serverName, int serverPort)
        {
            ConnectCore(serverName, serverPort, null);
        }

        /// <summary>
        /// Connects to the specified port on the specified IP address or host name.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [BrowsableAttribute(false)]
        [System.Obsolete("This overload of the Connect method has been deprecated and will be removed. Use another variant and specify parameters using Settings.SshParameters instead.", true)]
        public void Connect(string serverName, int serverPort, SshParameters parameters)
        {
            ConnectCore(serverName, serverPort, parameters);
        }

        [Rebex.Utils.AsyncMethod]
        internal void ConnectCore(string serverName, int serverPort, SshParameters parameters)
        {
            // validate target server name
            if (serverName == null)
            {
                throw new ArgumentNullException("serverName", "Hostname cannot be null.");
            }
            // The name is trimmed before the empty check, so an all-whitespace name is rejected as
            // empty. The trimmed value is the one that gets connected to and stored.
            serverName = serverName.Trim();
            if (serverName.Length == 0)
            {
                throw new ArgumentException("Hostname cannot be empty.", "serverName");
            }
            if (!draralor.pdnzi.kgwye(serverName))
            {
                throw new ArgumentException("Hostname is invalid.", "serverName");
            }

            // validate target server port
            if (serverPort < 1 || serverPort > 65535)
            {
                throw draralor.zjdis.cpbwk("serverPort", serverPort, "Port is out of range of valid values.");
            }

            // validate state
            bbcau();
            
            // execute
            DoConnect(serverName, serverPort, parameters, null);
        }

        internal void DoConnect(string serverName, int serverPort, SshParameters parameters, OperationState progress)
        {
            try
            {
                // The disposed check and the connecting flag are tested and set under one lock, so
                // two concurrent Connect calls cannot both proceed.
                lock (this.sessionLock)
                {
                    if (aghqa == SftpState.Disposed)
                        throw new ObjectDisposedException(eqazo);

                    if (ftkyz)
                        throw new InvalidOperationException("Already connecting to the server.");

                    ftkyz = true;
                }

                // validate state
                if (nkdno)
                    throw new System.InvalidOperationException("Already connected to the server.");

                // update state
                ljedt(SftpState.Connecting, progress);

                // prepare
                ISocketFactory factory = draralor.exyfo.ssekw(this.uljfg, ihjhn);
                // Only the obsolete overload passes non-null parameters. Every other path falls
                // back to the SshParameters from settings.
                if (parameters == null)
                {
                    parameters = this.ytitm.SshParameters;
                }

                labne(LogLevel.Info, "Info", "Connecting to {0}:{1} using {2}.", new object[] { serverName, serverPort, Sftp.eqazo });
                llodi(draralor.xqevn.uoatj());
                if(this.uljfg != null)
                {
                    labne(LogLevel.Info, "Info", "Using proxy {0}.", new object[] { this.uljfg });
                }

                // The loop makes at most eight attempts. Each failed attempt disposes its session
                // and builds a new socket from the same factory.
                const int MaximumConnectionAttempts = 8;                      // there is a known bug in MS CNG that can cause reconnect to fix a bad connection
                int remainingAttempts = MaximumConnectionAttempts;

                Sftp.ccz session;
                while (true)
                {
                    // kospq and the creation and storing of the new socket happen under sessionLock, so
                    // the socket is stored in pgzwy under the same lock that guards the connecting
                    // flag.
                    lock (this.sessionLock)
                    {
                        kospq();
                        this.pgzwy = factory.CreateSocket();
                    }

                    // if enabled by settings, set larger buffers to allow for larger networking transfers.
                    ISocket socket = this.pgzwy;
                    // The larger buffers apply only when the factory returns a ProxySocket. Any
                    // other ISocket keeps its default sizes. The sizes are 262144 bytes for send
                    // and 4194304 bytes for receive.
                    if (this.ytitm.UseLargeBuffers)
                    {
                        ProxySocket proxySocket = socket as ProxySocket;
                        if (proxySocket != null)
                        {
                            proxySocket.SendBufferSize = 256 * 1024; // 256 KB
                            proxySocket.ReceiveBufferSize = 4 * 1024 * 1024; // 4 MB
                        }
                    }

                    // The timeout must be set before Connect so that it also bounds the TCP
                    // connect itself.
                    socket.Timeout = this.bjvwg;
                    socket.Connect(serverName, serverPort);

                    session = new Sftp.ccz(this, socket);

                    bool connected = false;
                    try
                    {
                        // initialize SSH session and connect to SFTP subsystem
                        session.LogWriter = ihjhn;
                        session.Timeout = this.bjvwg;
                        session.Parameters = parameters;
                        session.Options = this.ytitm.dnpyv();
                        --remainingAttempts;

                        // remainingAttempts is decremented before this call, so it reaches 0 only
                        // on the eighth attempt. Only that attempt passes true here. If wfhks
                        // throws, the finally block disposes the session, and the exception
                        // reaches the outer catch blocks.
                        if (session.wfhks(progress, remainingAttempts <= 0))
                        {
                            connected = true;
                            break;
                        }
                    }
                    finally
                    {
                        // update global state
                        if (connected)
                        {
                            this.bkhlv = session;
                            this.iimug = true;
                            this.nkdno = true;
                        }
                        else
                        {
                            session.Dispose();
                        }
                        this.pgzwy = null;
                    }

                    betvz(LogLevel.Info, "Info", "Reconnecting in an attempt to work around padding issues in MS CNG key material deriver.");
                }

                labne(LogLevel.Info, "Info", "Server: {0}", new object[] { session.ServerIdentification });
                labne(LogLevel.Info, "Info", "Fingerprint (MD5): {0}", new object[] { session.Fingerprint.ToString(Rebex.Security.Certificates.SignatureHashAlgorithm.MD5) });
                labne(LogLevel.Info, "Info", "Fingerprint (SHA-256): {0}", new object[] { session.Fingerprint.ToString(Rebex.Security.Certificates.SignatureHashAlgorithm.SHA256, true) });
                labne(LogLevel.Info, "Info", "Cipher info: {0}", new object[] { session.Cipher });

                // This runs only after bkhlv has been assigned, because detection reads the
                // session's ServerIdentification.
                okboq();

                // ServerName and ServerPort are updated only after the connection succeeds and the
                // server software is known, so a failed connect leaves the previous values.
                this.ServerName  = serverName;
                this.ServerPort  = serverPort;

                // update state
                ljedt(SftpState.Connected, progress);
            }
            catch (Rebex.Net.ProxySocketException pse)
            {
                throw xopkd(pse);
            }
            catch (System.Net.Sockets.SocketException se)
            {
                throw ijwlk(se, progress);
            }
            catch (SshException se)
            {
                throw rsgvi(se, progress);
            }
            catch (Exception e)
            {
                donoc(progress, false);
                hfxze(e);
                throw;
            }
            finally
            {
                // The connecting flag is cleared on every exit path, including failures.
                lock (this.sessionLock)
                {
                    ftkyz = false;
                }
            }
        }

        /// <summary>
        /// Disconnects from the server.
        /// </summary>
        [Rebex.Utils.AsyncMethod]
        public void Disconnect()
        {
            DoDisconnect(null);
        }

        private void DoDisconnect(OperationState progress)
        {
            lock (this.sessionLock)
            {
                donoc(progress, true);
            }
        }

        private void okboq()
        {
            string serverIdentification = this.bkhlv.ServerIdentification;

            // winsshd v4
            if (serverIdentification.IndexOf("sshlib: WinSSHD 4", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.asttb;
                return;
            }

            // winsshd v3
            if (serverIdentification.IndexOf("sshlib: WinSSHD 3", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.asttb;
                return;
            }

            // winsshd
            if (serverIdentification.IndexOf("sshlib: WinSSHD", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.jicqt;
                return;
            }

            // globalscape Secure File Transfer 2.x
            if (serverIdentification.IndexOf("sshlib: GlobalScape", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.wkffy;
                return;
            }

            // globalscape Secure File Transfer 1.x
            if (serverIdentification.IndexOf("sshlib GlobalSCAPE", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.cfsoj;
                return;
            }

            // cerberus 4
            if (serverIdentification.IndexOf("WeOnlyDo 1", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.ejqkq;
                return;
            }

            // cerberus
            if (serverIdentification.IndexOf("WeOnlyDo", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.zkzhf;
                return;
            }

            // iptel
            if (serverIdentification.IndexOf("FTPshellSSH", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.bmpvg;
                return;
            }

            // openssh
            if (serverIdentification.IndexOf("-OpenSSH", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.wyyxt;
                return;
            }

            // ws_ftp_server
            if (serverIdentification.IndexOf("WS_FTP", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.ghndz;
                return;
            }

            // coreftp
            if (serverIdentification.IndexOf("CoreFTP", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.imlhe;
                return;
            }

            // jscape
            if (serverIdentification.IndexOf("JSCAPE", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.pnmlt;
                return;
            }

            // mod_sftp
            if (serverIdentification.IndexOf("mod_sftp", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.dyedg;
                return;
            }

            // VShell
            if (serverIdentification.IndexOf("VShell", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.drmds;
                return;
            }

            // PSFTPd
            if (serverIdentification.IndexOf("PSFTPd", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.mzrdq;
                return;
            }

            // srtSSHServer
            if (serverIdentification.IndexOf("srtSSHServer", StringComparison.Ordinal) >= 0)
            {
                this.exjhx = draralor.aursy.nzecc;
                return;
            }

            // IBM WebSphere DataPower SSH Service
            if (serverIdentification.IndexOf("DataPowerSSH", StringComparison.Ordinal) >= 0)
            {
                // This type is the default trigger for mmnyv.
                this.exjhx = draralor.aursy.bnpmz;
                return;
            }

            // These two tests compare the whole identification string, so a version suffix or any
            // other extra text will not match.
            if (serverIdentification == "SSH-2.0-SSHD")
            {
                this.exjhx = draralor.aursy.wvnli;
                return;
            }

            if (serverIdentification == "SSH-2.0-0")
            {
                this.exjhx = draralor.aursy.wvnli;
                return;
            }

            // Any identification that matches none of the tests above gets this fallback type.
            this.exjhx = draralor.aursy.nfauk;
        }

        private void qijae(OperationState progress)
        {
            // requires the server type to be detected first

            this.ytoar = "/";

            switch (this.exjhx)
            {
                // For both WeOnlyDo types the home directory is not queried and stays "/".
                case draralor.aursy.ejqkq:
                case draralor.aursy.zkzhf:
                    this.pzwuk = this.ytoar;
                    return;
            }

            string homeDir = this.hmrxj.helkc(".", true, progress);
            if (homeDir == null)
            {
                betvz(LogLevel.Info, "Info", "Unable to determine home directory.");
                this.pzwuk = this.ytoar;
                return;
            }

            labne(LogLevel.Info, "Info", "Home directory is '{0}'.", new object[] { homeDir });
            // Trailing slashes are trimmed: "/home/user/" becomes "/home/user". A root reply of
            // "/" or "//" trims to empty, and the length check then keeps "/".
            homeDir = homeDir.TrimEnd(new char[] { '/' });
            if (homeDir.Length > 0) this.ytoar = homeDir;
            this.pzwuk = this.ytoar;
        }

        #endregion

        #region authentication

        /// <summary>
        /// Logs in to the server using previously registered ssh parameters or provided interactive user credentials.
        /// Assumes that the ssh connection has been previously created.
        /// </summary>
        [Rebex.Utils.AsyncMethod]
        public void Login()
        {
            // With no credentials supplied, the AuthenticationRequest handler is the only source
            // for them, so it must be registered first.
            if (this.vrokq == null)
            {
                throw new InvalidOperationException("AuthenticationRequest event must be registered first.");
            }

            DoLoginHelper(null, null, null, null);
        }

        /// <summary>
        /// Logs in to the server with specified user name and uses interactive authentication to get the rest of the credentials.
        /// Assumes that the ssh connection has been previously created.
        /// </summary>
        /// <param name="userName">User name to authenticate with.</param>
        [Rebex.Utils.AsyncMethod]
        public void Login(string userName)
        {
            if (this.vrokq == null)
            {
                throw new InvalidOperationException("AuthenticationRequest event must be registered first.");
            }

            DoLoginHelper(userName, null, null, null);
        }

        /// <summary>
        /// Logs in to the server with provided user name and password credentials.
        /// Assumes that the ssh connection has been previously created.
        /// </summary>
        /// <param name="userName">User name to authenticate with.</param>
        /// <param name="password">Password to authenticate with.</param>
        [Rebex.Utils.AsyncMethod]
        public void Login(string userName, string password)
        {
            if (userName == null)
            {
                throw new ArgumentNullException("userName");
            }
            if (userName.Length == 0)
            {
                throw new ArgumentException("String cannot have zero length.", "userName");
            }
            // Only null is rejected here, so an empty password is passed on as is.
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            DoLoginHelper(userName, password, null, null);
        }

        /// <summary>
        /// Logs in to the server with provided user name and private key credentials.
        /// Assumes that the ssh connection has been previously created.
        /// </summary>
        /// <param name="userName">User name to authenticate with.</param>
        /// <param name="privateKey">Private key to authenticate with.</param>
        [Rebex.Utils.AsyncMethod]
        public void Login(string userName, SshPrivateKey privateKey)
        {
            if (userName == null)
            {
                throw new ArgumentNullException("userName");
            }
            if (userName.Length == 0)
            {
                throw new ArgumentException("String cannot have zero length.", "userName");
            }
            if (privateKey == null)
            {
                throw new ArgumentNullException("privateKey");
            }

            DoLoginHelper(userName, null, privateKey, null);
        }

        /// <summary>
        /// Logs in to the server with provided user name, password and private key credentials.
        /// Assumes that the ssh connection has been previously created.
        /// </summary>
        /// <param name="userName">User name to authenticate with.</param>
        /// <param name="password">Password to authenticate with.</param>
        /// <param name="privateKey">Private key to authenticate with.</param>
        [Rebex.Utils.AsyncMethod]
        public void Login(string userName, string password, SshPrivateKey privateKey)
        {
            if (userName == null)
            {
                throw new ArgumentNullException("userName");
            }
            if (userName.Length == 0)
            {
                throw new ArgumentException("String cannot have zero length.", "userName");
            }
            // Either value may be null, but not both.
            if (password == null && privateKey == null)
            {
                throw new ArgumentException("Either private key or password must be specified.");
            }

            DoLoginHelper(userName, password, privateKey, null);
        }

        private void DoLoginHelper(string login, string password, SshPrivateKey privateKey, OperationState progress)
        {
            lock (this.sessionLock)
            {
                // validate state
                if (this.ftkyz || this.bkhlv == null)
                    throw new System.InvalidOperationException("Not connected to the server.");

                if ((this.rcsps != null) || (this.adtxh != null))
                    throw new InvalidOperationException("Already authenticated to the server.");

                if (this.yoyly)
                    throw new InvalidOperationException("Already initializing a session.");

                this.yoyly = true;
            }

            try
            {
                // set proper options
                this.bkhlv.Options = this.ytitm.dnpyv();

                Sftp.ccz sess = this.bkhlv as Sftp.ccz;
                if (sess == null)
                {
                    // use standard functions
                    if (password != null || privateKey != null)
                    {
                        this.bkhlv.Authenticate(login, password, privateKey);
                    }
                    else
                    {
                        this.bkhlv.Authenticate(login);
                    }
                }
                else
                {
                    sess.uzyrn(login, password, privateKey, progress);
                }

                // The user name is taken from the session after authentication, not from the login
                // argument.
                this.UserName = this.bkhlv.UserName;

                // SFTP protocol initialization
                ztuee(progress);

                // update global state
                ljedt(SftpState.Ready, progress);
            }
            catch (System.Net.Sockets.SocketException se)
            {
                throw ijwlk(se, progress);
            }
            catch (SshException se)
            {
                // Only a non-remote SshException with protocol code "13" is turned into an
                // SftpException with OperationFailure. Every other SshException goes through
                // rsgvi.
                if (!(bool)se.Data["SshRemote"])
                {
                    // in case the access was denied, we prefer to use
                    // a more suitable SftpException class instead of the SshException
                    if (se.ProtocolCode == "13")
                    {
                        throw new SftpException(se.lcxcc(), se, SftpExceptionStatus.OperationFailure);
                    }
                }

                throw rsgvi(se, progress);
            }
            catch (Exception e)
            {
                donoc(progress, false);
                hfxze(e);
                throw;
            }
            finally
            {
                lock (this.sessionLock)
                {
                    this.yoyly = false;
                }
            }
        }

        // Kerberos authentication

        /// <summary>
        /// Performs Kerberos GSS API authentication on an established connection.
        /// </summary>
        /// <param name="credentials">Kerberos credentials used for authentication. GssApiCredentials class ca be used to provide similar behavior as Sftp.Login(user, password) but using GSSAPI authentication.</param>
        [Rebex.Utils.AsyncMethod]
        public void Login(Rebex.Net.SshGssApiCredentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            rknvr(credentials, null);
        }


        #endregion
    }
}
