using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// Base of TlsSocket's cores: the plain socket underneath, the transport channel built on it,
    /// the time limits, the TLS settings TlsSocket copies from one core to the next, the logger and
    /// the debug event. Until a core has secured the connection, data passes through the transport
    /// as it is; a core that negotiates TLS overrides <see cref="hewyh"/> and
    /// <see cref="qupvo"/>.
    /// </summary>
    internal abstract class khnwc
    {
        private readonly ISocket socket;
        private eroju transport;
        private int timeout;
        private TlsParameters parameters;
        private int? connectionTimeout;
        private int? reconnectionTimeout;
        private TlsDebugLevel debugLevel;
        private xzccw logger;
        private object state;

        protected khnwc(ISocket socket)
        {
            vcxwq.gptxd(socket, "socket");
            this.socket = socket;
            this.timeout = socket.Timeout;
            this.parameters = new TlsParameters();
        }

        /// <summary>
        /// Occurs when a core reports debugging information.
        /// </summary>
        internal event EventHandler<TlsDebugEventArgs> pgsya;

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
        /// Time limit of sends and receives, in milliseconds; 0 or -1 waits forever. Kept here
        /// because the transport takes over the socket's own time limit.
        /// </summary>
        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        /// <summary>
        /// Time limit of Connect; <see cref="Timeout"/> unless set.
        /// </summary>
        public int gbepr
        {
            get { return connectionTimeout ?? Timeout; }
            set { connectionTimeout = value; }
        }

        /// <summary>
        /// Time limit of reconnecting; <see cref="Timeout"/> unless set.
        /// </summary>
        public int augnb
        {
            get { return reconnectionTimeout ?? Timeout; }
            set { reconnectionTimeout = value; }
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
        public xzccw hwwxm
        {
            get { return logger; }
            set { logger = value; }
        }

        /// <summary>
        /// A value set on the socket before negotiation that goes over to the next core.
        /// </summary>
        public object zckgt
        {
            get { return state; }
            set { state = value; }
        }

        public void Connect(EndPoint remoteEP)
        {
            WithConnectionTimeout(() => socket.Connect(remoteEP));
        }

        public void Connect(string serverName, int serverPort)
        {
            WithConnectionTimeout(() => socket.Connect(serverName, serverPort));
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
        /// Runs a connect with the socket's time limit set to <see cref="gbepr"/> meanwhile.
        /// </summary>
        private void WithConnectionTimeout(Action connect)
        {
            int socketTimeout = socket.Timeout;
            socket.Timeout = gbepr;
            try
            {
                connect();
            }
            finally
            {
                socket.Timeout = socketTimeout;
            }
        }

        public int Send(byte[] buffer, int offset, int size)
        {
            return Send(buffer, offset, size, SocketFlags.None);
        }

        public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            return Wait(hewyh(new ArraySegment<byte>(buffer, offset, size)));
        }

        public int Receive(byte[] buffer, int offset, int size)
        {
            return Receive(buffer, offset, size, SocketFlags.None);
        }

        public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            return Wait(qupvo(new ArraySegment<byte>(buffer, offset, size)));
        }

        /// <summary>
        /// Sends the data; the plain transport until a core secures the connection.
        /// </summary>
        public virtual Task<int> hewyh(ArraySegment<byte> buffer)
        {
            return Transport.yvkux(buffer);
        }

        /// <summary>
        /// Receives data; the plain transport until a core secures the connection. 0 at the end of
        /// the stream.
        /// </summary>
        public virtual Task<int> qupvo(ArraySegment<byte> buffer)
        {
            return Transport.cfpiw(buffer);
        }

        /// <summary>
        /// Waits for a send or receive within <see cref="Timeout"/>.
        /// </summary>
        protected int Wait(Task<int> task)
        {
            if (timeout > 0)
            {
                task = izmys.ihyjk(task, timeout);
            }

            return izmys.rsvfq(task);
        }
    }
}
