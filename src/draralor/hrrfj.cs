using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace draralor
{
    /// <summary>
    /// A TLS core of TlsSocket: what TlsSocket forwards to the core it has chosen. It holds the
    /// plain socket underneath, the transport channel built on it, the time limits, the TLS
    /// settings TlsSocket copies from one core to the next, the logger and the debug event. Until
    /// a core has secured the connection, data passes through the transport as it is. The protocol
    /// steps (negotiation, renegotiation, unprotecting), the data path (<see cref="hewyh"/>,
    /// <see cref="qupvo"/>) and what the connection reports before it is secured (no session, no
    /// cipher) are virtual, for the TLS 1.3 core to override.
    /// </summary>
    internal abstract class hrrfj : khnwc
    {
        private readonly ISocket socket;
        private eroju transport;
        private int timeout;
        private int? sendTimeout;
        private int? receiveTimeout;
        private TlsParameters parameters;
        private TlsDebugLevel debugLevel;
        private ILogWriter logger;
        private string targetHost;

        protected hrrfj(ISocket socket)
        {
            vcxwq.gptxd(socket, "socket");
            this.socket = socket;
            this.timeout = socket.Timeout;
            this.parameters = new TlsParameters();
        }

        #region Settings

        /// <summary>
        /// Occurs when a core reports debugging information.
        /// </summary>
        public event EventHandler<TlsDebugEventArgs> pgsya;

        /// <summary>
        /// Raises <see cref="pgsya"/>.
        /// </summary>
        protected void OnDebug(object sender, TlsDebugEventArgs e)
        {
            EventHandler<TlsDebugEventArgs> handler = pgsya;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// The socket the connection runs on.
        /// </summary>
        protected ISocket PlainSocket
        {
            get { return socket; }
        }

        /// <summary>
        /// The duplex channel over <see cref="PlainSocket"/> that the data goes through. TlsSocket
        /// hands the same one to every core; disposing it closes the socket only once TlsSocket
        /// itself is being disposed.
        /// </summary>
        protected eroju Transport
        {
            get { return transport; }
            set { transport = value; }
        }

        /// <summary>
        /// Time limit in milliseconds; 0 or -1 waits forever. Kept here because the transport
        /// takes over the socket's own time limit.
        /// </summary>
        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        /// <summary>
        /// Time limit of sends; <see cref="Timeout"/> unless set.
        /// </summary>
        public int gbepr
        {
            get { return sendTimeout ?? timeout; }
            set { sendTimeout = value; }
        }

        /// <summary>
        /// Time limit of receives; <see cref="Timeout"/> unless set.
        /// </summary>
        public int augnb
        {
            get { return receiveTimeout ?? timeout; }
            set { receiveTimeout = value; }
        }

        /// <summary>
        /// TLS parameters the negotiation uses.
        /// </summary>
        public TlsParameters cymqm
        {
            get { return parameters; }
            set
            {
                vcxwq.gptxd(value, "value");
                parameters = value;
            }
        }

        /// <summary>
        /// Detail of the debug event.
        /// </summary>
        public TlsDebugLevel xcyib
        {
            get { return debugLevel; }
            set { debugLevel = value; }
        }

        /// <summary>
        /// The owning socket's logger.
        /// </summary>
        public ILogWriter hwwxm
        {
            get { return logger; }
            set { logger = value; }
        }

        /// <summary>
        /// The name of the server the negotiation is for.
        /// </summary>
        public string zckgt
        {
            get { return targetHost; }
            set { targetHost = value; }
        }

        #endregion

        #region Protocol steps

        /// <summary>
        /// Negotiates TLS. Each core overrides it; the TLS 1.3 core keeps the refusals of
        /// renegotiating and unprotecting below, which TLS 1.3 has no form of.
        /// </summary>
        public virtual void wefdm()
        {
            throw NotSupported();
        }

        /// <summary>
        /// Negotiates TLS asynchronously.
        /// </summary>
        public virtual Task knnvp()
        {
            return hympc.FromException(NotSupported());
        }

        /// <summary>
        /// Renegotiates a secured connection.
        /// </summary>
        public virtual void pjvam()
        {
            throw NotSupported();
        }

        /// <summary>
        /// Ends the TLS layer and goes on unprotected over the same connection.
        /// </summary>
        public virtual void pxohr()
        {
            throw NotSupported();
        }

        private static TlsException NotSupported()
        {
            return new TlsException("The operation is not supported with TLS 1.3.");
        }

        void khnwc.StartTls()
        {
            wefdm();
        }

        void khnwc.Renegotiate()
        {
            pjvam();
        }

        void khnwc.EndTls()
        {
            pxohr();
        }

        IAsyncResult khnwc.BeginNegotiate(AsyncCallback callback, object state)
        {
            return fvrlk.iwkzl(callback, state, knnvp());
        }

        void khnwc.EndNegotiate(IAsyncResult asyncResult)
        {
            fvrlk.fdkvv(asyncResult);
        }

        #endregion

        #region State of the connection

        /// <summary>
        /// The negotiated session; null until negotiated.
        /// </summary>
        public virtual TlsSession mgtvg
        {
            get { return null; }
        }

        /// <summary>
        /// The session's id; null until negotiated.
        /// </summary>
        public string vvjqf
        {
            get
            {
                TlsSession session = mgtvg;
                return session != null ? session.Id : null;
            }
        }

        /// <summary>
        /// The negotiated cipher; null until negotiated.
        /// </summary>
        public virtual TlsCipher kdcsy
        {
            get { return null; }
        }

        /// <summary>
        /// The negotiated application protocol; null when none.
        /// </summary>
        public virtual string ecshf
        {
            get { return null; }
        }

        /// <summary>
        /// The server's certificate chain; null until received.
        /// </summary>
        public virtual CertificateChain aoymt
        {
            get { return null; }
        }

        /// <summary>
        /// The client's certificate chain; null when none was sent.
        /// </summary>
        public virtual CertificateChain sxnxn
        {
            get { return null; }
        }

        /// <summary>
        /// True while the connection is secured.
        /// </summary>
        public virtual bool whwil
        {
            get { return false; }
        }

        /// <summary>
        /// The side of the connection, as the parameters say.
        /// </summary>
        public TlsConnectionEnd letze
        {
            get { return parameters.Entity; }
        }

        /// <summary>
        /// The compression method; TLS runs without compression.
        /// </summary>
        public TlsCompressionMethod xlxze
        {
            get { return TlsCompressionMethod.None; }
        }

        /// <summary>
        /// Decrypted bytes ready to be read without waiting.
        /// </summary>
        public virtual int Available
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets an internal object by name; null for names the core does not know.
        /// </summary>
        public virtual object smgmd(object arg)
        {
            return null;
        }

        /// <summary>
        /// The .NET socket under the connection, when the plain socket has one.
        /// </summary>
        public Socket dfsfp
        {
            get
            {
                gktxy systemSocket = socket as gktxy;
                return systemSocket != null ? systemSocket.Socket : null;
            }
        }

        public EndPoint RemoteEndPoint
        {
            get { return socket.RemoteEndPoint; }
        }

        public EndPoint LocalEndPoint
        {
            get { return socket.LocalEndPoint; }
        }

        public Rebex.Net.SocketInformation Information
        {
            get { return new Rebex.Net.SocketInformation(socket); }
        }

        public bool Connected
        {
            get { return socket.Connected; }
        }

        public SocketState GetConnectionState()
        {
            ProxySocket proxySocket = socket as ProxySocket;
            if (proxySocket != null)
            {
                return proxySocket.GetConnectionState();
            }

            return Connected ? SocketState.Connected : SocketState.NotConnected;
        }

        public virtual bool Poll(int microSeconds, SocketSelectMode mode)
        {
            // Bytes the transport has received already are readable, though the socket is empty.
            SharedReceiveChannel shared = transport as SharedReceiveChannel;
            if (mode == SocketSelectMode.SelectRead && shared != null && shared.Buffered > 0)
                return true;
            return socket.Poll(microSeconds, mode);
        }

        Socket khnwc.Socket
        {
            get { return dfsfp; }
        }

        string khnwc.ProtocolName
        {
            get
            {
                TlsCipher cipher = kdcsy;
                return cipher != null ? TlsCipher.ulzxg(cipher.Protocol) : null;
            }
        }

        TlsSession khnwc.Session
        {
            get { return mgtvg; }
        }

        TlsCipher khnwc.Cipher
        {
            get { return kdcsy; }
        }

        string khnwc.ApplicationProtocol
        {
            get { return ecshf; }
        }

        CertificateChain khnwc.ServerCertificate
        {
            get { return aoymt; }
        }

        CertificateChain khnwc.ClientCertificate
        {
            get { return sxnxn; }
        }

        bool khnwc.IsSecure
        {
            get { return whwil; }
        }

        TlsConnectionEnd khnwc.Entity
        {
            get { return letze; }
        }

        TlsCompressionMethod khnwc.Compression
        {
            get { return xlxze; }
        }

        /// <summary>
        /// A core creates no sockets; TlsSocket has the factory.
        /// </summary>
        ISocketFactory khnwc.Factory
        {
            get { return null; }
        }

        object khnwc.Query(object request)
        {
            return smgmd(request);
        }

        #endregion

        #region Connect

        public void Connect(EndPoint remoteEP)
        {
            WithTimeout(() => socket.Connect(remoteEP));
        }

        public void Connect(string serverName, int serverPort)
        {
            WithTimeout(() => socket.Connect(serverName, serverPort));
        }

        public IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state)
        {
            return hympc.Begin<bool>(() => { Connect(remoteEP); return true; }, callback, state);
        }

        public IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state)
        {
            return hympc.Begin<bool>(() => { Connect(serverName, serverPort); return true; }, callback, state);
        }

        public void EndConnect(IAsyncResult asyncResult)
        {
            hympc.End<bool>(asyncResult);
        }

        /// <summary>
        /// Runs a connect with the socket's time limit set to <see cref="Timeout"/> meanwhile.
        /// </summary>
        private void WithTimeout(Action connect)
        {
            int socketTimeout = socket.Timeout;
            socket.Timeout = timeout;
            try
            {
                connect();
            }
            finally
            {
                socket.Timeout = socketTimeout;
            }
        }

        #endregion

        #region Send and receive

        /// <summary>
        /// Sends the data; the plain transport until a core secures the connection.
        /// </summary>
        public virtual Task<int> hewyh(ArraySegment<byte> buffer)
        {
            return transport.yvkux(buffer);
        }

        /// <summary>
        /// Receives data; the plain transport until a core secures the connection. 0 at the end of
        /// the stream.
        /// </summary>
        public virtual Task<int> qupvo(ArraySegment<byte> buffer)
        {
            return transport.cfpiw(buffer);
        }

        /// <summary>
        /// Waits for a send or receive within the time limit given (0 or -1: no limit).
        /// </summary>
        private static int Wait(Task<int> task, int limit)
        {
            if (limit > 0)
            {
                task = izmys.ihyjk(task, limit);
            }

            return izmys.rsvfq(task);
        }

        public int Send(byte[] buffer, int offset, int size)
        {
            return Send(buffer, offset, size, SocketFlags.None);
        }

        public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            return OnData(buffer, offset, Wait(hewyh(new ArraySegment<byte>(buffer, offset, size)), gbepr));
        }

        public int Receive(byte[] buffer, int offset, int size)
        {
            return Receive(buffer, offset, size, SocketFlags.None);
        }

        public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            return OnData(buffer, offset, Wait(qupvo(new ArraySegment<byte>(buffer, offset, size)), augnb));
        }

        /// <summary>
        /// Reports the data sent or received to the debug event (at any level but None) and gives
        /// its length.
        /// </summary>
        private int OnData(byte[] buffer, int offset, int count)
        {
            if (debugLevel != TlsDebugLevel.None && count > 0)
            {
                OnDebug(this, new TlsDebugEventArgs(TlsDebugEventType.None, TlsDebugEventSource.None, TlsDebugLevel.Important, buffer, offset, count));
            }
            return count;
        }

        public int osvik(byte[] buffer)
        {
            return Send(buffer, 0, buffer.Length, SocketFlags.None);
        }

        public int dgugn(byte[] buffer, SocketFlags socketFlags)
        {
            return Send(buffer, 0, buffer.Length, socketFlags);
        }

        public int aitci(byte[] buffer, int size, SocketFlags socketFlags)
        {
            return Send(buffer, 0, size, socketFlags);
        }

        public int orziq(ArraySegment<byte> buffer)
        {
            return Send(buffer.Array, buffer.Offset, buffer.Count, SocketFlags.None);
        }

        public int ulwlp(byte[] buffer)
        {
            return Receive(buffer, 0, buffer.Length, SocketFlags.None);
        }

        public int tjohe(byte[] buffer, SocketFlags socketFlags)
        {
            return Receive(buffer, 0, buffer.Length, socketFlags);
        }

        public int oiwmq(byte[] buffer, int size, SocketFlags socketFlags)
        {
            return Receive(buffer, 0, size, socketFlags);
        }

        public int epoob(ArraySegment<byte> buffer)
        {
            return Receive(buffer.Array, buffer.Offset, buffer.Count, SocketFlags.None);
        }

        int khnwc.Send(byte[] buffer)
        {
            return osvik(buffer);
        }

        int khnwc.Send(byte[] buffer, SocketFlags socketFlags)
        {
            return dgugn(buffer, socketFlags);
        }

        int khnwc.Send(byte[] buffer, int size, SocketFlags socketFlags)
        {
            return aitci(buffer, size, socketFlags);
        }

        int khnwc.Send(ArraySegment<byte> buffer)
        {
            return orziq(buffer);
        }

        int khnwc.Receive(byte[] buffer)
        {
            return ulwlp(buffer);
        }

        int khnwc.Receive(byte[] buffer, SocketFlags socketFlags)
        {
            return tjohe(buffer, socketFlags);
        }

        int khnwc.Receive(byte[] buffer, int size, SocketFlags socketFlags)
        {
            return oiwmq(buffer, size, socketFlags);
        }

        int khnwc.Receive(ArraySegment<byte> buffer)
        {
            return epoob(buffer);
        }

        public IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state)
        {
            return hympc.Begin<int>(() => Send(buffer, offset, size, socketFlags), callback, state);
        }

        public int EndSend(IAsyncResult asyncResult)
        {
            return hympc.End<int>(asyncResult);
        }

        public IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state)
        {
            return hympc.Begin<int>(() => Receive(buffer, offset, size, socketFlags), callback, state);
        }

        public int EndReceive(IAsyncResult asyncResult)
        {
            return hympc.End<int>(asyncResult);
        }

        #endregion

        #region Shutdown and close

        public virtual void Shutdown(SocketShutdown how)
        {
            socket.Shutdown(how);
        }

        /// <summary>
        /// Shuts the connection down asynchronously.
        /// </summary>
        public virtual Task esdfu()
        {
            return hympc.Run(() => Shutdown(SocketShutdown.Both));
        }

        /// <summary>
        /// Closes the core's transport. While TlsSocket is not being disposed the transport keeps
        /// the socket open, so a core TlsSocket leaves closes without ending the connection.
        /// </summary>
        public virtual void Close()
        {
            if (transport != null)
            {
                transport.Dispose();
            }
        }

        /// <summary>
        /// Closes the core's transport asynchronously, as <see cref="Close"/>.
        /// </summary>
        public virtual Task yviyf()
        {
            return transport != null ? transport.yviyf() : hympc.gsqfc;
        }

        public void Dispose()
        {
            Close();
        }

        #endregion
    }
}
