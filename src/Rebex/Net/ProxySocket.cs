using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// A TCP socket that connects directly or through the proxy of its <see cref="Proxy"/> (SOCKS4, SOCKS4a,
	/// SOCKS5 or HTTP CONNECT), and that can listen for and accept one incoming connection.
	/// </summary>
	public class ProxySocket : ISocketExt, ISocket, IDisposable
	{
		private readonly Proxy proxy;
		private eufnu engine;
		private int timeout = 60000;
		private int? sendBufferSize;
		private int? receiveBufferSize;
		private EndPoint localEndPoint;
		private EndPoint remoteEndPoint;

		/// <summary>
		/// Initializes a new instance that connects directly.
		/// </summary>
		public ProxySocket()
			: this(new Proxy())
		{
		}

		/// <summary>
		/// Initializes a new instance that connects through the specified proxy.
		/// </summary>
		public ProxySocket(Proxy proxy)
		{
			this.proxy = proxy ?? new Proxy();
		}

		/// <summary>
		/// Initializes a new instance over an already connected socket.
		/// </summary>
		public ProxySocket(Socket socket)
			: this()
		{
			engine = new cwtpz();
			engine.gzmpm = new gktxy(socket);
			remoteEndPoint = socket.RemoteEndPoint;
		}

		/// <summary>Gets the proxy this socket connects through.</summary>
		public Proxy Proxy
		{
			get { return proxy; }
		}

		private gktxy Inner
		{
			get { return engine == null ? null : engine.gzmpm; }
		}

		/// <summary>Gets or sets the timeout in milliseconds; 0 or -1 waits forever.</summary>
		public int Timeout
		{
			get { return timeout; }
			set
			{
				timeout = value;
				if (Inner != null)
					Inner.Timeout = value;
			}
		}

		/// <summary>Gets or sets the send buffer size; applied when the socket connects.</summary>
		public int SendBufferSize
		{
			get { return sendBufferSize ?? 0; }
			set { sendBufferSize = value; }
		}

		/// <summary>Gets or sets the receive buffer size; applied when the socket connects.</summary>
		public int ReceiveBufferSize
		{
			get { return receiveBufferSize ?? 0; }
			set { receiveBufferSize = value; }
		}

		/// <summary>Gets whether the socket is connected.</summary>
		public bool Connected
		{
			get { return Inner != null && Inner.Connected; }
		}

		/// <summary>Gets the local endpoint.</summary>
		public EndPoint LocalEndPoint
		{
			get { return Inner != null ? Inner.LocalEndPoint : localEndPoint; }
		}

		/// <summary>Gets the endpoint of the peer (the target, not the proxy).</summary>
		public EndPoint RemoteEndPoint
		{
			get { return remoteEndPoint; }
		}

		private eufnu CreateEngine(string host, int port)
		{
			if (proxy.ProxyType == ProxyType.None || (host != null && proxy.IsBypassed(host, port)))
				engine = new cwtpz();
			else
				engine = new ProxyTunnel(proxy);
			engine.oddqt = timeout;
			engine.lncox = receiveBufferSize;
			engine.rkchp = sendBufferSize;
			return engine;
		}

		/// <summary>Connects to the endpoint.</summary>
		public void Connect(EndPoint remoteEP)
		{
			if (Connected)
				throw new InvalidOperationException(SocketMessages.SocketAlreadyConnected);
			IPEndPoint ip = remoteEP as IPEndPoint;
			DnsEndPoint dns = remoteEP as DnsEndPoint;
			CreateEngine(ip != null ? ip.Address.ToString() : dns != null ? dns.Host : null, ip != null ? ip.Port : dns != null ? dns.Port : 0);
			remoteEndPoint = engine.lkzsw(remoteEP);
			Inner.Timeout = timeout;
		}

		/// <summary>Connects to the host and port.</summary>
		public void Connect(string serverName, int serverPort)
		{
			Connect((EndPoint)pdnzi.xpunt(serverName, serverPort) ?? new DnsEndPoint(serverName, serverPort));
		}

		private gktxy CheckConnected()
		{
			gktxy inner = Inner;
			if (inner == null)
				throw new InvalidOperationException(SocketMessages.SocketNotConnected);
			return inner;
		}

		/// <summary>Determines the status of the socket.</summary>
		public bool Poll(int microSeconds, SocketSelectMode mode)
		{
			return CheckConnected().Poll(microSeconds, mode);
		}

		/// <summary>Sends data.</summary>
		public int Send(byte[] buffer, int offset, int count, SocketFlags socketFlags)
		{
			return CheckConnected().Send(buffer, offset, count, socketFlags);
		}

		/// <summary>Receives data.</summary>
		public int Receive(byte[] buffer, int offset, int count, SocketFlags socketFlags)
		{
			return CheckConnected().Receive(buffer, offset, count, socketFlags);
		}

		/// <summary>Disables sends, receives or both.</summary>
		public void Shutdown(SocketShutdown how)
		{
			CheckConnected().Shutdown(how);
		}

		/// <summary>Closes the socket.</summary>
		public void Close()
		{
			if (engine != null)
				engine.tsxrs();
		}

		/// <summary>Closes the socket.</summary>
		public void Dispose()
		{
			Close();
		}

		/// <summary>Tells whether the peer is still connected: a closed connection reads as ready with no data.</summary>
		public SocketState GetConnectionState()
		{
			gktxy inner = Inner;
			if (inner == null || !inner.Connected)
				return SocketState.NotConnected;
			if (inner.Socket.Poll(0, SelectMode.SelectRead) && inner.Socket.Available == 0)
				return SocketState.NotConnected;
			return SocketState.Connected;
		}

		/// <summary>
		/// Starts listening for one incoming connection from the peer of the control socket, on the control
		/// socket's local address (or at the proxy), and returns the endpoint the peer must connect to.
		/// </summary>
		public EndPoint Listen(ISocket controlSocket)
		{
			if (Connected)
				throw new InvalidOperationException(SocketMessages.SocketAlreadyConnected);
			localEndPoint = controlSocket.LocalEndPoint;
			remoteEndPoint = controlSocket.RemoteEndPoint;
			IPEndPoint peer = remoteEndPoint as IPEndPoint;
			CreateEngine(peer != null ? peer.Address.ToString() : null, peer != null ? peer.Port : 0);
			return engine.mvwxy(this);
		}

		/// <summary>Waits for the incoming connection; this socket then carries it.</summary>
		public ISocket Accept()
		{
			if (engine == null)
				throw new InvalidOperationException(SocketMessages.SocketNotListening);
			remoteEndPoint = engine.nunns();
			Inner.Timeout = timeout;
			return this;
		}

		private static IAsyncResult Begin<T>(Func<T> action, AsyncCallback callback, object state)
		{
			Task<T> task = Task.Factory.StartNew(_ => action(), state);
			if (callback != null)
				task.ContinueWith(t => callback(t));
			return task;
		}

		private static T End<T>(IAsyncResult asyncResult)
		{
			return ((Task<T>)asyncResult).GetAwaiter().GetResult();
		}

		/// <summary>Begins connecting to the endpoint.</summary>
		public IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state)
		{
			return Begin(() => { Connect(remoteEP); return true; }, callback, state);
		}

		/// <summary>Begins connecting to the host and port.</summary>
		public IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state)
		{
			return Begin(() => { Connect(serverName, serverPort); return true; }, callback, state);
		}

		/// <summary>Ends connecting.</summary>
		public void EndConnect(IAsyncResult asyncResult)
		{
			End<bool>(asyncResult);
		}

		/// <summary>Begins listening.</summary>
		public IAsyncResult BeginListen(ISocket controlSocket, AsyncCallback callback, object state)
		{
			return Begin(() => Listen(controlSocket), callback, state);
		}

		/// <summary>Ends listening.</summary>
		public EndPoint EndListen(IAsyncResult asyncResult)
		{
			return End<EndPoint>(asyncResult);
		}

		/// <summary>Begins accepting.</summary>
		public IAsyncResult BeginAccept(AsyncCallback callback, object state)
		{
			return Begin(Accept, callback, state);
		}

		/// <summary>Ends accepting.</summary>
		public ISocket EndAccept(IAsyncResult asyncResult)
		{
			return End<ISocket>(asyncResult);
		}
	}
}
