namespace draralor
{
    #pragma warning disable 1591

    /// <summary>
    /// Represents FTP control connection.
    /// </summary>
    internal class osqpu
    {
        #region Members

        /// <summary>
        /// Maximum length of server response.
        /// </summary>
        private const int MaxResponseLength = 65536;

        /// <summary>
        /// Receive buffer size.
        /// </summary>
        private const int ReceiveBufferSize = 4 * 1024;

        /// <summary>
        /// Receive buffer.
        /// </summary>
        private readonly byte[] receiveBuffer = new byte[ReceiveBufferSize];

        /// <summary>
        /// Is it disposed?
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Parent FTP connection.
        /// </summary>
        private readonly Rebex.Net.Ftp ftp;

        /// <summary>
        /// Server data cache.
        /// </summary>
        private string pendingData = "";

        /// <summary>
        /// Raw response cache.
        /// </summary>
        private string rawResponse;

        /// <summary>
        /// Position of the end of the first response line.
        /// </summary>
        private int lineEnd;

        /// <summary>
        /// Terminating sequence of a multi-line response.
        /// </summary>
        private string multilineEnd;

        /// <summary>
        /// ABOR command preceded by Telnet interrupt and synch sequences.
        /// </summary>
        private static readonly byte[] AbortCommand = { 0xFF, 0xF4, 0xFF, 0xF2, 0x41, 0x42, 0x4F, 0x52, 0x0D, 0x0A };

        /// <summary>
        /// NOOP command for keep alive.
        /// </summary>
        private static readonly byte[] NoopCommand = { 0x4E, 0x4F, 0x4F, 0x50, 0x0D, 0x0A };

        /// <summary>
        /// Preallocated response object.
        /// </summary>
        private Rebex.Net.FtpResponse response = new Rebex.Net.FtpResponse();

        /// <summary>
        /// Control connection state.
        /// </summary>
        private bool secured;

        /// <summary>
        /// Remote socket.
        /// </summary>
        private readonly Rebex.Net.ISocket socket;

        /// <summary>
        /// Remote secure socket.
        /// </summary>
        private Rebex.Net.TlsSocket tlsSocket;

        /// <summary>
        /// Active remote socket.
        /// </summary>
        private Rebex.Net.ISocket activeSocket;

        /// <summary>
        /// Indicates whether the first server response has been received.
        /// </summary>
        public bool GreetingReceived {
            get { return greetingReceived; }
        }

        private bool greetingReceived = false;

        /// <summary>
        /// Response parsing state.
        /// </summary>
        public int State {
            get { return state; }
        }

        private int state;

        /// <summary>
        /// Number of bytes in the receive buffer.
        /// </summary>
        public int ReceivedLength {
            get { return received; }
        }

        private int received;

        /// <summary>
        /// Timestamp of last server response.
        /// </summary>
        public int LastActivity {
            get { return lastActivity; }
        }

        private int lastActivity;

        #endregion

        #region Events

        #pragma warning disable 67

        private System.EventHandler<Rebex.Net.FtpTlsDebugEventArgs> tlsDebugTarget;

        private System.EventHandler<Rebex.Net.TlsDebugEventArgs> tlsDebugHandler;

        #pragma warning restore 67

        #endregion

        /// <summary>
        /// Gets local endpoint.
        /// </summary>
        /// <value>Local endpoint.</value>
        public System.Net.EndPoint xbvuq {
            get { return socket.LocalEndPoint; }
        }

        /// <summary>
        /// Gets remote endpoint.
        /// </summary>
        /// <value>Remote endpoint.</value>
        public System.Net.EndPoint RemoteEndPoint {
            get { return socket.RemoteEndPoint; }
        }

        /// <summary>
        /// Underlying raw socket. Internal use only.
        /// </summary>
        public Rebex.Net.ISocket Socket {
            get { return socket; }
        }

        /// <summary>
        /// Underlying TLS socket. Internal use only.
        /// </summary>
        public Rebex.Net.TlsSocket aebpw {
            get { return tlsSocket; }
        }

        /// <summary>
        /// Gets response to last command.
        /// </summary>
        /// <returns>Response to last command.</returns>
        public Rebex.Net.FtpResponse hqeig() {
            return response.dbdbx();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="osqpu"/> class.
        /// </summary>
        public osqpu(Rebex.Net.Ftp ftp) {
            socket = ftp.kgspt(null);
            activeSocket = socket;
            this.ftp = ftp;
        }

        /// <summary>
        /// Closes the control connection.
        /// </summary>
        public void Close() {
            if (disposed)
                return;

            // Closing the TLS socket is enough when secured; otherwise the raw socket is closed
            // directly.
            if (secured) {
                tlsSocket.Close();
                disposed = true;
                secured = false;
            } else {
                socket.Close();
                disposed = true;
            }

            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Sets the debug level and target.
        /// </summary>
        public void dpulc(Rebex.Net.TlsDebugLevel level, System.EventHandler<Rebex.Net.FtpTlsDebugEventArgs> target) {
            tlsDebugTarget = target;
            tlsDebugLevel = level;

            // Without TLS only the level and target are stored; Secure applies them later.
            if (!secured)
                return;

            // The handler is attached at most once and detached when the target is cleared, so
            // events are never delivered twice.
            if (tlsDebugHandler == null) {
                if (target == null)
                    return;

                tlsDebugHandler = new System.EventHandler<Rebex.Net.TlsDebugEventArgs>(OnTlsDebug);
                tlsSocket.DebugLevel = level;
                tlsSocket.vzgkr += tlsDebugHandler;
            } else if (target != null) {
                tlsSocket.DebugLevel = level;
            } else {
                tlsSocket.DebugLevel = Rebex.Net.TlsDebugLevel.None;
                tlsSocket.vzgkr -= tlsDebugHandler;
                tlsDebugHandler = null;
            }
        }

        private Rebex.Net.TlsDebugLevel tlsDebugLevel = Rebex.Net.TlsDebugLevel.Important;

        private void OnTlsDebug(object sender, Rebex.Net.TlsDebugEventArgs e) {
            System.EventHandler<Rebex.Net.FtpTlsDebugEventArgs> handler = tlsDebugTarget;
            if (handler == null)
                return;

            byte[] b = e.GetRawData();
            Rebex.Net.FtpTlsDebugEventArgs c;
            if (b == null)
                c = new Rebex.Net.FtpTlsDebugEventArgs(Rebex.Net.FtpConnection.Control, e);
            else
                c = new Rebex.Net.FtpTlsDebugEventArgs(Rebex.Net.FtpConnection.Control, e, b);
            handler(ftp, c);
        }

        /// <summary>
        /// Upgrades control connection to TLS.
        /// </summary>
        public void ogayh(Rebex.Net.TlsParameters parameters) {
            ftp.labne(Rebex.LogLevel.Debug, "Info", "Upgrading control connection to {0}.", new object[] { parameters.iejim() });

            tlsSocket = Rebex.Net.TlsSocket.ehspf(socket);
            // From here on all sends and receives go through the TLS layer.
            activeSocket = tlsSocket;
            secured = true;

            // Called after secured is set so the stored debug settings are attached to the new TLS
            // socket before negotiation.
            dpulc(tlsDebugLevel, tlsDebugTarget);

            tlsSocket.Parameters = parameters;
            tlsSocket.Timeout = ftp.Timeout;
            tlsSocket.LogWriter = ftp.ihjhn;

            try {
                tlsSocket.Negotiate();
            } catch {
                // On a failed handshake the connection is marked unsecured and the TLS socket
                // closed before the error is passed on.
                secured = false;
                tlsSocket.Close();
                throw;
            }
            ftp.labne(Rebex.LogLevel.Debug, "Info", "Control connection upgraded to {0}.", new object[] { Rebex.Net.TlsCipher.ulzxg(tlsSocket.Cipher.Protocol) });
        }

        /// <summary>
        /// Downgrades control connection to TCP.
        /// </summary>
        public void jegws() {
            ftp.labne(Rebex.LogLevel.Debug, "Info", "Downgrading control connection from {0}.", new object[] { Rebex.Net.TlsCipher.ulzxg(tlsSocket.Cipher.Protocol) });

            secured = false;
            tlsSocket.Timeout = ftp.Timeout;
            tlsSocket.Unprotect();
            // activeSocket is not reset here.
            tlsSocket = null;

            ftp.betvz(Rebex.LogLevel.Debug, "Info", "Control connection downgraded.");
        }

        /// <summary>
        /// Connects to the specified endpoint.
        /// </summary>
        /// <param name="host">Remote address.</param>
        /// <param name="port">Remote port.</param>
        public void Connect(string host, int port) {
            string remoteHost = ftp.vvxrk.Host;
            int remotePort = ftp.vvxrk.Port;
            Rebex.Net.FtpProxyType proxyType = ftp.vvxrk.ProxyType;

            // For the FTP-level proxy types the connection goes to the proxy host and port; for
            // all other types the given host and port are used.
            switch (proxyType) {
                case Rebex.Net.FtpProxyType.FtpSite:
                case Rebex.Net.FtpProxyType.FtpUser:
                case Rebex.Net.FtpProxyType.FtpOpen:
                case Rebex.Net.FtpProxyType.FtpDoubleLogin:
                    break;
                default:
                    remoteHost = host;
                    remotePort = port;
                    break;
            }

            ftp.yxgjh();

            System.Net.IPEndPoint ep = pdnzi.xpunt(remoteHost, remotePort);

            // When the name is not already an address it is resolved asynchronously, and the
            // connection then uses the resolved address text.
            if (ftp.Settings.AlwaysResolveServerName) {
                if (ep == null) {
                    System.IAsyncResult ar = pdnzi.zcany(remoteHost, null);
                    WaitForCompletion(ar);
                    System.Net.IPHostEntry he = pdnzi.usecr(ar);
                    ep = pdnzi.bzhbo(he, remotePort);
                }

                remoteHost = ep.Address.ToString();
            }

            // connect to remote endpoint

            socket.Timeout = ftp.Timeout;
            socket.Connect(remoteHost, remotePort);
            ftp.betvz(Rebex.LogLevel.Debug, "Info", "Connection succeeded.");

            // Starts the activity clock at connect time so keep-alive timing has a base before the
            // first reply.
            lastActivity = System.Environment.TickCount;
        }

        /// <summary>
        /// Sets the response parsing state to zero.
        /// </summary>
        public void jsxtl() {
            state = 0;
            response.hiihl();
        }

        /// <summary>
        /// Determines whether the control connection is still connected.
        /// </summary>
        /// <returns>True if connected.</returns>
        public bool IsConnected() {
            Rebex.Net.SocketState socketState = exyfo.qclyf(socket);
            if (socketState != Rebex.Net.SocketState.Connected)
                return false;

            // A socket that is not readable within 1 ms is taken as alive; if readable, a
            // zero-byte read shows the peer has closed.
            if (!socket.Poll(1000, Rebex.Net.SocketSelectMode.SelectRead))
                return true;

            return ReceiveChunk();
        }

        /// <summary>
        /// Receives the response to one full command.
        /// </summary>
        /// <returns>FTP command response.</returns>
        public Rebex.Net.FtpResponse jiifq() {
            // Waits up to one second (1,000,000 microseconds) for data on each read.
            return ReceiveResponse(1000000);
        }

        /// <summary>
        /// Receives a response from the remote endpoint.
        /// </summary>
        /// <returns>FTP command response.</returns>
        private Rebex.Net.FtpResponse ReceiveResponse(int microSeconds) {
            // State 0 means no reply is in progress; a non-zero state keeps the partial text from
            // an earlier call that ran out of data, so parsing resumes where it stopped.
            if (state == 0) {
                rawResponse = "";
                lineEnd = 0;
                multilineEnd = null;
                response.hiihl();
            }

            while (ReadLine(ref rawResponse, microSeconds)) {
                if (state == 1) {
                    lineEnd = rawResponse.IndexOf("\r\n", System.StringComparison.Ordinal);

                    // A valid first line needs at least a three-digit code and a separator before
                    // CR LF; a shorter line is rejected with a code that records where the line
                    // ended.
                    if (lineEnd < 4)
                        throw new Rebex.Net.FtpException(licmh.cubxy("Invalid FTP response ({0}).", new object[] { "B" + lineEnd }), Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);

                    if (!greetingReceived) {
                        greetingReceived = true;

                        // Only the first line ever received is checked, so an SSH banner is
                        // reported as a wrong protocol instead of a malformed FTP reply.
                        if (rawResponse.StartsWith("SSH-", System.StringComparison.Ordinal))
                            throw new Rebex.Net.FtpException("Rebex FTP/SSL does not support SFTP/SSH protocol. Use Rebex SFTP or SSH component instead.", Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
                    }

                    char c = rawResponse[3];

                    switch (c) {
                        case '-':
                            response.edkbd(rawResponse, lineEnd);
                            // A multi-line reply ends at the first later line that starts with the
                            // same three-digit code followed by a space; e.g. "211-Features" ends
                            // at "211 End", whose "\r\n211 " is searched for.
                            multilineEnd = "\r\n" + response.Code + " ";
                            state = 2;
                            break;

                        case ' ':
                            response.edkbd(rawResponse, lineEnd);
                            state = 0;
                            return response.dbdbx();

                        case 'E':
                            // A first line whose fourth character is 'E' is accepted only as a
                            // passive-mode reply that has lost its leading '2' ("27 Entering...");
                            // it is parsed and given code 227.
                            if (rawResponse.StartsWith("27 Entering", System.StringComparison.Ordinal)) {
                                response.ehcfg(rawResponse, -1, bdavj.dlumr);
                                response.dkujl(227);
                                state = 0;
                                return response.dbdbx();
                            }
                            throw new Rebex.Net.FtpException(licmh.cubxy("Invalid FTP response ({0}).", new object[] { "A" }), Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);

                        default:
                            throw new Rebex.Net.FtpException(licmh.cubxy("Invalid FTP response ({0}).", new object[] { "A" }), Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
                    }
                }

                if (state == 2) {
                    // The search starts at the end of the first line, so the opening "NNN-" line
                    // can never match the closing "\r\nNNN " terminator.
                    int end = rawResponse.IndexOf(multilineEnd, lineEnd, System.StringComparison.Ordinal);

                    if (end >= 0) {
                        state = 0;
                        // end + 2 skips the leading CR LF of the terminator, so the final line is
                        // parsed from its code onward.
                        response.ehcfg(rawResponse, end + 2, ftp.dcpld);
                        return response.dbdbx();
                    }
                }
            }

            // Null means the wait ran out before a complete reply arrived; the partial reply and
            // the state are kept for the next call.
            return null;
        }

        private int ReceiveData(int microSeconds) {
            try {
                // Bytes already in the buffer (for example read by IsConnected) are used at once
                // instead of waiting.
                if (received > 0)
                    microSeconds = 0;

                if (WaitForData(microSeconds)) {
                    if (!ReceiveChunk())
                        throw new Rebex.Net.FtpException("The server has closed the connection.", Rebex.Net.FtpExceptionStatus.ConnectionClosed);

                    // A readable socket can still yield no application data, for example after TLS
                    // protocol traffic.
                    if (received == 0)
                        ftp.betvz(Rebex.LogLevel.Verbose, "Info", "No response available on control connection.");
                }

                return received;

            } catch (Rebex.Net.TlsException ex) {
                // A TLS-level close is reported as the same FTP connection-closed error that a
                // plain socket close gives.
                if (ex.Status == Rebex.Net.NetworkSessionExceptionStatus.ConnectionClosed) {
                    ftp.betvz(Rebex.LogLevel.Debug, "Info", "Control connection was forcibly closed.");
                    throw new Rebex.Net.FtpException("The server has closed the connection.", ex, Rebex.Net.FtpExceptionStatus.ConnectionClosed);
                }
                throw;
            }
        }

        /// <summary>
        /// Waits given amout of microseconds for the socket to be readable.
        /// </summary>
        /// <param name="microSeconds">Number of microseconds to wait.</param>
        /// <returns>Returns true if the socket is readable.</returns>
        private bool WaitForData(int microSeconds) {
            // The socket that receives is polled: after a downgrade that is still the TLS socket,
            // which goes on plain over the same transport and may hold bytes it has read ahead.
            return activeSocket.Poll(microSeconds, Rebex.Net.SocketSelectMode.SelectRead);
        }

        /// <summary>
        /// Checks for data availability.
        /// </summary>
        /// <param name="microSeconds">Maximal time to wait, in microseconds</param>
        /// <returns>True if data is available.</returns>
        public bool cvkly(int microSeconds) {
            try {
                if (pendingData.Length > 0)
                    return true;

                return WaitForData(microSeconds);

            } catch (Rebex.Net.TlsException ex) {
                if (ex.Status == Rebex.Net.NetworkSessionExceptionStatus.ConnectionClosed) {
                    ftp.betvz(Rebex.LogLevel.Debug, "Info", "Control connection was forcibly closed.");
                    throw new Rebex.Net.FtpException("The server has closed the connection.", ex, Rebex.Net.FtpExceptionStatus.ConnectionClosed);
                }
                throw;
            }
        }

        /// <summary>
        /// Sends raw command data over the control connection, optionally flushing
        /// pending server responses first.
        /// </summary>
        public void vctsu(byte[] data) {
            if (ftp.Settings.EnableControlConnectionFlushing) {
                // Gives stale replies up to 50 ms to arrive, so they are consumed before the new
                // command's reply is expected.
                ReceiveResponse(50000);
            }

            activeSocket.Send(data, 0, data.Length, System.Net.Sockets.SocketFlags.None);
            ftp.xamsr(Rebex.LogLevel.Verbose, "Info", "Sent data over control connection: ", data, 0, data.Length);
        }

        /// <summary>
        /// Sends a NOOP command.
        /// </summary>
        public void olkpm() {
            // Six bytes are the NOOP command with its CR LF.
            activeSocket.Send(NoopCommand, 0, 6, System.Net.Sockets.SocketFlags.None);
            ftp.xamsr(Rebex.LogLevel.Verbose, "Info", "Sent data over control connection: ", NoopCommand, 0, 6);
        }

        /// <summary>
        /// Sends an ABOR command, preceded by the Telnet sequences when sendSignals is set.
        /// </summary>
        public void joagy(bool sendSignals) {
            if (sendSignals) {
                if (!secured) {
                    // The Telnet interrupt and synch bytes (the first four) go out-of-band only on
                    // a plain TCP connection; over TLS only the ABOR line is sent.
                    socket.Send(AbortCommand, 0, 4, System.Net.Sockets.SocketFlags.OutOfBand);
                    ftp.xamsr(Rebex.LogLevel.Verbose, "Info", "Sent data over control connection: ", AbortCommand, 0, 4);
                }
            }

            // Bytes 4 to 9 are the ABOR line with CR LF, sent on the active (plain or TLS) socket.
            activeSocket.Send(AbortCommand, 4, 6, System.Net.Sockets.SocketFlags.None);
            ftp.xamsr(Rebex.LogLevel.Verbose, "Info", "Sent data over control connection: ", AbortCommand, 4, 6);
        }

        private bool ReceiveChunk() {
            int capacity = receiveBuffer.Length - received;

            // A full buffer is reported as still connected; nothing is read until the buffer has
            // been decoded and emptied.
            if (capacity == 0)
                return true;

            int bytesReceived = activeSocket.Receive(receiveBuffer, received, capacity, System.Net.Sockets.SocketFlags.None);
            // Updated on every receive, including a zero-byte close.
            lastActivity = System.Environment.TickCount;

            // A zero-byte receive means the peer closed the connection.
            if (bytesReceived == 0) {
                ftp.betvz(Rebex.LogLevel.Debug, "Info", "Control connection closed.");
                return false;
            }

            ftp.xamsr(Rebex.LogLevel.Verbose, "Info", "Received data over control connection: ", receiveBuffer, received, bytesReceived);
            received += bytesReceived;

            return true;
        }

        /// <summary>
        /// Receives & parses lines from the remote endpoint.
        /// </summary>
        /// <param name="text">Received string.</param>
        /// <returns>Success state</returns>
        private bool ReadLine(ref string text, int microSeconds) {
            while (true) {
                if (pendingData.Length > 0) {
                    int end = pendingData.IndexOf('\n');

                    if (end >= 0) {
                        // received line

                        string line;
                        // Both CR LF and a bare LF end a line; the stored text is always
                        // normalized to CR LF.
                        if (end == 0)
                            line = "";
                        else if (pendingData[end - 1] == '\r')
                            line = pendingData.Substring(0, end - 1);
                        else
                            line = pendingData.Substring(0, end);

                        // When this returns true the line may have been rewritten into several
                        // lines, so each one is reported separately after CRs are stripped.
                        if (ftp.gktyz(ref line)) {
                            line = line.Replace("\r", "");
                            foreach (string b in line.Split('\n'))
                                ftp.wcxmo(b);
                        } else {
                            ftp.wcxmo(line);
                        }

                        text += line + "\r\n";

                        // Only the consumed line and its LF are removed; any further lines stay in
                        // pendingData for later calls.
                        pendingData = pendingData.Substring(end + 1);

                        if (state == 0)
                            state = 1; // active connection

                        return true;
                    }
                }

                int bytesReceived = ReceiveData(microSeconds);

                if (bytesReceived == 0) {
                    return false;
                }

                // The whole buffer is decoded and then reset, so received counts only bytes not
                // yet moved into pendingData.
                pendingData += ftp.gbkvd().GetString(receiveBuffer, 0, bytesReceived);
                received = 0;

                // Limits text that never contains a line end, which would otherwise grow without
                // bound.
                if (pendingData.Length > MaxResponseLength) {
                    throw new Rebex.Net.FtpException("FTP response is too long.", Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
                }
            }
        }

        private void WaitForCompletion(System.IAsyncResult ar) {
            // Polls the lookup every millisecond, calling into the parent between checks until it
            // completes.
            while (!ar.IsCompleted) {
                ftp.rywgo();
                System.Threading.Thread.Sleep(1);
            }
        }
    }

    #pragma warning restore 1591
}
