using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Represents TLS-aware socket.
	/// </summary>
	public class TlsSocket : draralor.pvynu, ISocketExt, ISocket, IDisposable
	{
		private const string NegotiateOnceMessage = "Negotiate method must be called only once.";
		private const string ChannelUnavailableMessage = "Cannot convert ISocket/ProxySocket to the IChannel, because instance of the system .NET socket is not available.";

		/// <summary>
		/// One factory instance is shared by all sockets.
		/// </summary>
		private static readonly ISocketFactory _factory = new SocketFactory();
		private static int _lastInstanceId;

		private draralor.bivtk _classicCore;
		private draralor.chuoh _taskCore;
		private readonly ISocket _socket;
		private readonly bool _preferTaskBasedCore;
		private readonly draralor.fvldy _socketActive;
		private readonly draralor.fvldy _negotiateCalled;
		private readonly draralor.fvldy _disposed;
		private readonly draralor.ucmdh _tls13EntryNodesFactory;
		private readonly draralor.xzccw _logger;
		private draralor.hrrfj _core;
		private readonly draralor.eroju _transport;
		private readonly int _instanceId;
		private readonly string _name;
		private readonly List<EventHandler<TlsDebugEventArgs>> _debugHandlers;
		private readonly draralor.fvldy _negotiating;
		private readonly draralor.fvldy _receiving;
		private readonly draralor.fvldy _sending;
		private object _context;

		private readonly string _tls13Name = TlsCipher.ulzxg(TlsProtocol.TLS13);

		#region Original constructor based on ISocket

		/// <summary>
		/// Creates instance based on specified <see cref="ISocket"/> object.
		/// </summary>
		public TlsSocket(ISocket socket)
			: this(socket, draralor.mruul.rcull, draralor.meoww.fksmj)
		{
		}

		internal TlsSocket(ISocket socket, bool preferTaskBasedCore, draralor.ucmdh tls13EntryNodesFactory)
		{
			draralor.vcxwq.gptxd(socket, "socket");
			draralor.vcxwq.gptxd(tls13EntryNodesFactory, "tls13EntryNodesFactory");

			// Interlocked keeps ids unique when sockets are created on several threads. The id
			// names the instance in ToString and logs and serves as its hash code.
			_instanceId = System.Threading.Interlocked.Increment(ref _lastInstanceId);
			_name = draralor.licmh.cubxy("{0}({1})", new object[] { GetType().Name, _instanceId });

			_socket = socket;
			_preferTaskBasedCore = preferTaskBasedCore;
			_tls13EntryNodesFactory = tls13EntryNodesFactory;

			_socketActive = new draralor.fvldy();
			// The active flag is set before CreateTransport receives it. Dispose clears it around
			// closing the cores.
			_socketActive.gesqn();

			_negotiateCalled = new draralor.fvldy();
			_disposed = new draralor.fvldy();
			_negotiating = new draralor.fvldy();

			// Both cores are given this same transport, and CreateTls13Core wraps it as well.
			_transport = new draralor.SharedReceiveChannel(CreateTransport(socket, _socketActive));

			if (preferTaskBasedCore)
			{
				_taskCore = new draralor.chuoh(socket)
				{
					pudvw = this
				};
				_taskCore.xclwb(_transport);
				_core = _taskCore;
				_logger = new draralor.xzccw(GetType(), _instanceId, (ILogWriter)null);
			}
			else
			{
				_classicCore = new draralor.bivtk(socket)
				{
					nmack = this
				};
				_classicCore.equvm(_transport);
				_core = _classicCore;
				_logger = new draralor.xzccw(GetType(), _instanceId, (ILogWriter)null);

				// Only the classic core gets the _negotiating flag; CreateClassicCore does the
				// same.
				_classicCore.ieegj(_negotiating);
			}

			// Set after either branch so the chosen core logs through this socket's logger.
			// CopySettings passes hwwxm on to cores created later.
			_core.hwwxm = _logger;

			_receiving = new draralor.fvldy();
			_sending = new draralor.fvldy();

			_debugHandlers = new List<EventHandler<TlsDebugEventArgs>>();
		}

		internal static TlsSocket ehspf(ISocket socket)
		{
			if (socket == null)
			{
				throw new ArgumentNullException("socket");
			}

			// Always builds the classic core, whatever mruul.rcull holds.
			return new TlsSocket(socket, false, draralor.meoww.fksmj);
		}

		#endregion

		#region Original constructor based on Socket

		/// <summary>
		/// Creates instance based on <see cref="ProxySocket"/>, which can use system proxy configuration to cross proxy.
		/// </summary>
		/// <remarks>
		///  <para>If you need to traverse a proxy, use this constructor unless you really need to specify
		///  the proxy server explicitly (such as for debugging).</para>
		/// </remarks>
		public TlsSocket()
			: this(new ProxySocket())
		{
		}

		/// <summary>
		/// Creates instance based on <see cref="System.Net.Sockets.Socket"/> of the specified addressing scheme.
		/// </summary>
		/// <param name="addressFamily"><see cref="System.Net.Sockets.AddressFamily"/> of the specified addressing scheme.</param>
		/// <remarks>
		///  <list type="bullet">
		///   <item><description>If you need to traverse a proxy, use the parameterless constructor unless you really need to specify
		///   the proxy server explicitly (such as for debugging).</description></item>
		///  </list>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public TlsSocket(AddressFamily addressFamily)
			: this()
		{
		}

		/// <summary>
		/// Initializes instance of <see cref="TlsSocket"/> based on existing <see cref="System.Net.Sockets.Socket"/>.
		/// </summary>
		/// <remarks>
		///  <list type="bullet">
		///   <item><description>If you need to traverse a proxy, use the parameterless constructor unless you really need to specify
		///   the proxy server explicitly (such as for debugging).</description></item>
		///  </list>
		/// </remarks>
		public TlsSocket(Socket socket)
			: this(new ProxySocket(socket))
		{
			// These checks run only after the chained constructor has wrapped socket in a
			// ProxySocket and built the whole instance. A rejected socket has therefore already
			// been wrapped when the exception is thrown.
			if (socket.SocketType != SocketType.Stream)
			{
				throw new ArgumentException("Only stream sockets are supported.", "socket");
			}

			if (!socket.Blocking)
			{
				throw new ArgumentException("Non-blocking sockets are not supported.", "socket");
			}

			if (socket.ProtocolType != ProtocolType.Tcp)
			{
				throw new ArgumentException("Only TCP sockets are supported.", "socket");
			}
		}

		internal TlsSocket(Socket socket, bool preferTaskBasedCore)
			: this(new draralor.gktxy(socket), preferTaskBasedCore, draralor.meoww.fksmj)
		{
		}

		#endregion

		#region Debug events and routing

		/// <summary>
		/// Handlers are also kept in _debugHandlers so that a core created later by SelectCore
		/// receives them. Cores that are null at this point are skipped.
		/// </summary>
		internal event EventHandler<TlsDebugEventArgs> vzgkr
		{
			add
			{
				_debugHandlers.Add(value);
				AddDebugHandler(_classicCore, value);
				AddDebugHandler(_taskCore, value);
			}
			remove
			{
				_debugHandlers.Remove(value);
				RemoveDebugHandler(_classicCore, value);
				RemoveDebugHandler(_taskCore, value);
			}
		}

		/// <summary>
		/// Occurs when debugging information is ready to be passed to outer application.
		/// </summary>
		/// <remarks>
		///  <para>Maximum amount of detail returned by this event depends on <see cref="TlsSocket.DebugLevel"/> property.</para>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("TlsDebug event API has been deprecated and will be removed. Use LogWriter instead.", true)]
		public event EventHandler<TlsDebugEventArgs> Debug
		{
			add
			{
				vzgkr += value;
			}
			remove
			{
				vzgkr -= value;
			}
		}

		private void AddDebugHandler(draralor.khnwc core, EventHandler<TlsDebugEventArgs> value)
		{
			if (core == null)
			{
				return;
			}

			core.pgsya += value;
		}

		private void RemoveDebugHandler(draralor.khnwc core, EventHandler<TlsDebugEventArgs> value)
		{
			if (core == null)
			{
				return;
			}

			core.pgsya -= value;
		}

		#endregion

		/// <summary>
		/// Gets or sets user-defined object associated with the socket.
		/// </summary>
		public object Context
		{
			get
			{
				return _context;
			}
			set
			{
				_context = value;
			}
		}

		#region ISocket methods

		/// <summary>
		/// Retrieve connection's state.
		/// </summary>
		public SocketState GetConnectionState()
		{
			nsrbu();
			try
			{
				return _core.GetConnectionState();
			}
			catch (TaskCanceledException e)
			{
				// Synchronous members turn TaskCanceledException into TlsException through debzo.
				// The Begin/End and Task-returning members let it through unchanged.
				throw TlsException.debzo(e);
			}
		}

		/// <summary>
		/// Get status of the channel's socket.
		/// </summary>
		/// <param name="microSeconds">The time to wait for a response, in microseconds. Use a <paramref name="microSeconds" /> parameter of –1 to block until a response is available. </param>
		/// <param name="mode">One of the <see cref="SocketSelectMode" /> values.</param>
		/// <returns>See description of <see cref="System.Net.Sockets.Socket.Poll(int,System.Net.Sockets.SelectMode)" /> method.</returns>
		public bool Poll(int microSeconds, SocketSelectMode mode)
		{
			nsrbu();
			try
			{
				return _core.Poll(microSeconds, mode);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		/// <summary>
		/// Sends data over a connected <see cref="TlsSocket"/>.
		/// </summary>
		/// <param name="buffer">An array of type <see cref="Byte"/> that contains the data to send.</param>
		/// <returns>An <see cref="System.Int32"/> value that specifies the number of bytes sent to the Channel's socket.</returns>
		public int Send(byte[] buffer)
		{
			nsrbu();
			draralor.vcxwq.gptxd(buffer, "buffer");

			// Separate flags let one send and one receive run at the same time. A second
			// concurrent send fails at once instead of waiting. The flag is released in finally
			// even when the core throws.
			if (!_sending.gesqn())
			{
				throw new InvalidOperationException("Another Send operation is in progress.");
			}
			try
			{
				return _core.osvik(buffer);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
			finally
			{
				_sending.ofmzz();
			}
		}

		/// <summary>
		/// Sends data over a connected <see cref="TlsSocket"/>.
		/// </summary>
		/// <param name="buffer">An array of type <see cref="Byte"/> that contains the data to send.</param>
		/// <param name="socketFlags">A bitwise combination of <see cref="SocketFlags"/> values.</param>
		/// <returns>An <see cref="System.Int32"/> value that specifies the number of bytes sent to the Channel's socket.</returns>
		public int Send(byte[] buffer, SocketFlags socketFlags)
		{
			nsrbu();
			draralor.vcxwq.gptxd(buffer, "buffer");

			if (!_sending.gesqn())
			{
				throw new InvalidOperationException("Another Send operation is in progress.");
			}
			try
			{
				return _core.dgugn(buffer, socketFlags);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
			finally
			{
				_sending.ofmzz();
			}
		}

		/// <summary>
		/// Sends data over a connected <see cref="TlsSocket"/> from the specified buffer with specified socket flags.
		/// </summary>
		/// <param name="buffer">An array of type <see cref="Byte"/> that contains the data to send.</param>
		/// <param name="size">The number of bytes to send.</param>
		/// <param name="socketFlags">A bitwise combination of <see cref="SocketFlags"/> values.</param>
		/// <returns>An <see cref="System.Int32"/> value that specifies the number of bytes sent to the Channel's socket.</returns>
		public int Send(byte[] buffer, int size, SocketFlags socketFlags)
		{
			nsrbu();
			// Offset is fixed at 0, so size is checked against the whole buffer.
			draralor.vcxwq.xlkrw(buffer, "buffer", 0, "offset", size, "size");

			if (!_sending.gesqn())
			{
				throw new InvalidOperationException("Another Send operation is in progress.");
			}
			try
			{
				return _core.aitci(buffer, size, socketFlags);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
			finally
			{
				_sending.ofmzz();
			}
		}

		/// <summary>
		/// Sends data over a connected <see cref="TlsSocket"/> from the specified buffer using the specified offset.
		/// </summary>
		/// <param name="buffer">An array of type <see cref="Byte"/> that contains the data to send.</param>
		/// <param name="offset">The position in the data buffer at which to begin sending data.</param>
		/// <param name="size">The number of bytes to send.</param>
		/// <returns>An <see cref="System.Int32"/> value that specifies the number of bytes sent to the Channel's socket.</returns>
		public int Send(byte[] buffer, int offset, int size)
		{
			nsrbu();
			draralor.vcxwq.xlkrw(buffer, "buffer", offset, "offset", size, "size");

			if (!_sending.gesqn())
			{
				throw new InvalidOperationException("Another Send operation is in progress.");
			}
			try
			{
				return ((draralor.khnwc)_core).Send(buffer, offset, size);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
			finally
			{
				_sending.ofmzz();
			}
		}

		/// <summary>
		/// Sends data over a connected <see cref="TlsSocket"/>.
		/// </summary>
		/// <param name="buffer"><see cref="ArraySegment{T}"/> of type <see cref="Byte"/> that contains the data to send.</param>
		/// <returns>An <see cref="System.Int32"/> value that specifies the number of bytes sent to the Channel's socket.</returns>
		public int Send(ArraySegment<byte> buffer)
		{
			nsrbu();
			draralor.vcxwq.etyjn(buffer, "buffer");

			if (!_sending.gesqn())
			{
				throw new InvalidOperationException("Another Send operation is in progress.");
			}
			try
			{
				return _core.orziq(buffer);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
			finally
			{
				_sending.ofmzz();
			}
		}

		/// <summary>
		/// Sends data over a connected <see cref="TlsSocket"/> from the specified buffer using the specified offset and with specified socket flags.
		/// </summary>
		/// <param name="buffer">An array of type <see cref="Byte"/> that contains the data to send.</param>
		/// <param name="offset">The position in the data buffer at which to begin sending data.</param>
		/// <param name="size">The number of bytes to send.</param>
		/// <param name="socketFlags">A bitwise combination of <see cref="SocketFlags"/> values.</param>
		/// <returns>An <see cref="System.Int32"/> value that specifies the number of bytes sent to the Channel's socket.</returns>
		public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			nsrbu();
			draralor.vcxwq.xlkrw(buffer, "buffer", offset, "offset", size, "size");

			if (!_sending.gesqn())
			{
				throw new InvalidOperationException("Another Send operation is in progress.");
			}
			try
			{
				return ((draralor.khnwc)_core).Send(buffer, offset, size, socketFlags);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
			finally
			{
				_sending.ofmzz();
			}
		}

		/// <summary>
		/// Receives data from a connected <see cref="TlsSocket" /> into a receive buffer.
		/// </summary>
		/// <param name="buffer">An array of type <see cref="Byte" /> that will store the data received from the remote host.</param>
		/// <returns>An <see cref="System.Int32" /> value that specifies the number of bytes received from the Channel's socket.</returns>
		public int Receive(byte[] buffer)
		{
			nsrbu();
			draralor.vcxwq.gptxd(buffer, "buffer");

			if (!_receiving.gesqn())
			{
				throw new InvalidOperationException("Another Receive operation is in progress.");
			}

			try
			{
				return _core.ulwlp(buffer);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
			finally
			{
				_receiving.ofmzz();
			}
		}

		/// <summary>
		/// Receives data from a connected <see cref="TlsSocket"/> into a receive buffer.
		/// </summary>
		/// <param name="buffer">An array of type <see cref="Byte"/> that will store the data received from the remote host.</param>
		/// <param name="socketFlags">A bitwise combination of <see cref="SocketFlags"/> values.</param>
		/// <returns>An <see cref="System.Int32"/> value that specifies the number of bytes received from the Channel's socket.</returns>
		public int Receive(byte[] buffer, SocketFlags socketFlags)
		{
			nsrbu();
			draralor.vcxwq.gptxd(buffer, "buffer");

			if (!_receiving.gesqn())
			{
				throw new InvalidOperationException("Another Receive operation is in progress.");
			}

			try
			{
				return _core.tjohe(buffer, socketFlags);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
			finally
			{
				_receiving.ofmzz();
			}
		}

		/// <summary>
		/// Receives data from a connected <see cref="TlsSocket" />.
		/// </summary>
		/// <param name="buffer">An array of type <see cref="Byte" /> that will store the data received from the channel's socket.</param>
		/// <param name="size">The number of bytes to receive.</param>
		/// <param name="socketFlags">A bitwise combination of <see cref="SocketFlags" /> values.</param>
		/// <returns>An <see cref="System.Int32" /> value that specifies the number of bytes received from the channel's socket.</returns>
		public int Receive(byte[] buffer, int size, SocketFlags socketFlags)
		{
			nsrbu();
			draralor.vcxwq.xlkrw(buffer, "buffer", 0, "offset", size, "size");

			if (!_receiving.gesqn())
			{
				throw new InvalidOperationException("Another Receive operation is in progress.");
			}

			try
			{
				return _core.oiwmq(buffer, size, socketFlags);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
			finally
			{
				_receiving.ofmzz();
			}
		}

		bool draralor.pvynu.eobju(int microSeconds)
		{
			nsrbu();
			try
			{
				return _core.Poll(microSeconds, SocketSelectMode.SelectRead);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		/// <summary>
		/// Receives data from a connected <see cref="TlsSocket"/> into a receive buffer.
		/// </summary>
		/// <param name="buffer">An array of type <see cref="Byte"/> that will store the data received from the remote host.</param>
		/// <param name="offset">The position in the buffer parameter to store the received data.</param>
		/// <param name="size">The number of bytes to receive.</param>
		/// <returns>An <see cref="System.Int32"/> value that specifies the number of bytes received from the Channel's socket.</returns>
		public int Receive(byte[] buffer, int offset, int size)
		{
			nsrbu();
			draralor.vcxwq.xlkrw(buffer, "buffer", offset, "offset", size, "size");

			if (!_receiving.gesqn())
			{
				throw new InvalidOperationException("Another Receive operation is in progress.");
			}
			try
			{
				return ((draralor.khnwc)_core).Receive(buffer, offset, size);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
			finally
			{
				_receiving.ofmzz();
			}
		}

		/// <summary>
		/// Receives data from a connected <see cref="TlsSocket"/> into a receive buffer.
		/// </summary>
		/// <param name="buffer"><see cref="ArraySegment{T}"/> of type <see cref="Byte"/> that will store the data received from the remote host.</param>
		/// <returns>An <see cref="System.Int32"/> value that specifies the number of bytes received from the Channel's socket.</returns>
		public int Receive(ArraySegment<byte> buffer)
		{
			nsrbu();
			draralor.vcxwq.etyjn(buffer, "buffer");

			if (!_receiving.gesqn())
			{
				throw new InvalidOperationException("Another Receive operation is in progress.");
			}
			try
			{
				return _core.epoob(buffer);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
			finally
			{
				_receiving.ofmzz();
			}
		}

		/// <summary>
		/// Receives data from a connected <see cref="TlsSocket"/> into a receive buffer using the specified offset and socket flags.
		/// </summary>
		/// <param name="buffer">An array of type <see cref="Byte"/> that will store the data received from the remote host.</param>
		/// <param name="offset">The position in the buffer parameter to store the received data.</param>
		/// <param name="size">The number of bytes to receive.</param>
		/// <param name="socketFlags">A bitwise combination of <see cref="SocketFlags"/> values.</param>
		/// <returns>An <see cref="System.Int32"/> value that specifies the number of bytes received from the Channel's socket.</returns>
		public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			nsrbu();
			draralor.vcxwq.xlkrw(buffer, "buffer", offset, "offset", size, "size");

			if (!_receiving.gesqn())
			{
				throw new InvalidOperationException("Another Receive operation is in progress.");
			}
			try
			{
				return ((draralor.khnwc)_core).Receive(buffer, offset, size, socketFlags);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
			finally
			{
				_receiving.ofmzz();
			}
		}

		/// <summary>
		/// Base for beginning a TLS/SSL authentication procedure to check server identity.
		/// </summary>
		/// <remarks>
		///  <para>This essentialy starts handshake proccess on already
		///  connected socket.</para>
		/// </remarks>
		public void Negotiate()
		{
			nsrbu();

			try
			{
				// vsbqj runs before SelectCore. If it throws, the once-only negotiate flag is
				// still free.
				vsbqj();
				SelectCore();
				PerformNegotiation();
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		/// <summary>
		/// Actively renegotiates handshake upon an already established connection.
		/// </summary>
		[SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		public void Renegotiate()
		{
			nsrbu();
			try
			{
				vsbqj();
				// Clears the value SwitchToNegotiatedVersion stores in rtdjf, so renegotiation
				// does not reuse a version picked by an earlier fallback. Renegotiate does not
				// call SelectCore, so it runs on whichever core negotiation left current.
				_core.cymqm.rtdjf = null;
				_core.pjvam();
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		internal virtual void vsbqj()
		{
			try
			{
				// A gwxiq from this check is rethrown as TlsException, keeping only its message.
				draralor.mteui.lfgif(gauat());
			}
			catch (draralor.gwxiq e)
			{
				throw new TlsException(e.Message);
			}
		}

		internal virtual draralor.tdkyh gauat()
		{
			return draralor.fpohx.ngkhp();
		}

		/// <summary>
		/// Called to notify the socket, that TLS protection should be gracefully ended and
		/// conversation should fall back to unprotected plain sockets.
		/// </summary>
		public void Unprotect()
		{
			nsrbu();

			try
			{
				_core.pxohr();
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		/// <summary>
		/// Connects to the specified remote endpoint.
		/// </summary>
		public void Connect(EndPoint remoteEP)
		{
			nsrbu();

			try
			{
				vmwsg(remoteEP);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		internal virtual void vmwsg(EndPoint remoteEP)
		{
			nsrbu();
			draralor.vcxwq.gptxd(remoteEP, "remoteEP");

			((draralor.khnwc)_core).Connect(remoteEP);
		}

		/// <summary>
		/// Connects to the specified remote host.
		/// </summary>
		public void Connect(string serverName, int serverPort)
		{
			try
			{
				rqdjf(serverName, serverPort);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		internal virtual void rqdjf(string serverName, int serverPort)
		{
			nsrbu();

			try
			{
				draralor.vcxwq.qdupn(serverName, "serverName");
				draralor.vcxwq.gzahg(serverPort, "serverPort");

				((draralor.khnwc)_core).Connect(serverName, serverPort);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		/// <summary>
		/// Gets an object provided by the underlying socket.
		/// </summary>
		public object GetObject(object arg)
		{
			nsrbu();
			try
			{
				return _core.smgmd(arg);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		/// <summary>
		/// Disables sends and/or receives on the socket.
		/// </summary>
		public void Shutdown(SocketShutdown how)
		{
			nsrbu();
			try
			{
				_core.Shutdown(how);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		/// <summary>
		/// Closes socket.
		/// </summary>
		/// <remarks>
		///  <para>You must always close all sockets associated to the session before you close the session itself.</para></remarks>
		public void Close()
		{
			try
			{
				Dispose();
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		/// <summary>
		/// Disposes socket.
		/// </summary>
		public void Dispose()
		{
			try
			{
				Dispose(true);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		/// <summary>
		/// Raised when disposing instance.
		/// </summary>
		/// <param name="disposing">If <c>true</c>, disposing is running as a direct result of a call to <see cref="Dispose()" />. Otherwise disposing is executed by the garbage collector as an indirect result of this object being unreachable.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Only the disposing path does work; a call with false does nothing.
			if (disposing)
			{
				// Only the first call passes this check, so a later Dispose, Close or DisposeAsync
				// does nothing. Any exception while closing cores is logged at Info and swallowed,
				// so a failed close does not throw here.
				if (_disposed.gesqn())
				{
					try
					{
						// The active flag is cleared before the current core is closed and set
						// again after. The transport factory from CreateTransport checks this same
						// flag through mfuns before building a transport. If Close throws, the
						// flag is not set again.
						_socketActive.ofmzz();

						_core.Close();

						_socketActive.gesqn();

						if (_classicCore != null)
						{
							// The current core was closed above. Any other core is closed only
							// when it is a different object, so no core is closed twice.
							if (!object.ReferenceEquals(_core, _classicCore))
							{
								_classicCore.Close();
							}
						}

						if (_taskCore != null)
						{
							if (!object.ReferenceEquals(_core, _taskCore))
							{
								_taskCore.Close();
							}
						}
					}
					catch (Exception e)
					{
						_logger.dzmko(LogLevel.Info, "Info", e.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Raised when disposing instance asynchronously.
		/// </summary>
		protected virtual async Task DisposeAsync(bool disposing)
		{
			if (disposing)
			{
				if (_disposed.gesqn())
				{
					try
					{
						_socketActive.ofmzz();

						// Same order as Dispose(bool): the current core first while the active
						// flag is cleared, then any other core.
						await _core.yviyf().ConfigureAwait(false);

						_socketActive.gesqn();

						if (_classicCore != null)
						{
							if (!object.ReferenceEquals(_core, _classicCore))
							{
								await _classicCore.yviyf().ConfigureAwait(false);
							}
						}

						if (_taskCore != null)
						{
							if (!object.ReferenceEquals(_core, _taskCore))
							{
								await _taskCore.yviyf().ConfigureAwait(false);
							}
						}
					}
					catch (Exception e)
					{
						_logger.dzmko(LogLevel.Info, "Info", e.ToString());
					}
				}
			}
		}

		internal void nsrbu()
		{
			// Once Dispose has marked the instance, every member that calls this throws
			// ObjectDisposedException. Context, ToString and GetHashCode still work.
			if (_disposed.akfzm)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
		}

		#endregion

		#region ISocketExt helpers

		private static ISocket UnwrapSocket(ISocket socket)
		{
			// A TlsSocket passed as control socket is replaced by the socket it wraps, so
			// listening uses the underlying connection rather than its TLS layer.
			TlsSocket tlsSocket = socket as TlsSocket;
			if (tlsSocket != null)
			{
				socket = tlsSocket._socket;
				if (socket == null)
				{
					throw new InvalidOperationException("Control socket is not connected.");
				}
			}

			return socket;
		}

		private ISocketExt GetSocketExt()
		{
			ISocketExt s = _socket as ISocketExt;
			// Listen and accept work only while the classic core is current and the wrapped socket
			// implements ISocketExt. Once SelectCore moves to another core, they throw
			// NotSupportedException.
			if (s == null || !(_core is draralor.bivtk))
			{
				throw new NotSupportedException("This functionality is not supported by this socket type.");
			}

			return s;
		}

		#endregion

		#region Proxy properties

		/// <summary>
		/// Gets the underlying <see cref="System.Net.Sockets.Socket" />.
		/// </summary>
		/// <returns>The underlying <see cref="System.Net.Sockets.Socket" />.</returns>
		public Socket Socket
		{
			get
			{
				nsrbu();
				return _core.dfsfp;
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="System.Int32"/> value representing the Channel's socket source timout after which an exception will be thrown if no data is received.
		/// </summary>
		public int Timeout
		{
			get
			{
				nsrbu();
				return _core.Timeout;
			}
			set
			{
				nsrbu();
				_core.Timeout = value;
			}
		}

		/// <summary>
		/// Timeout in miliseconds to wait for TCP connection to be established.
		/// </summary>
		internal int zjgrf
		{
			get
			{
				nsrbu();
				return _core.gbepr;
			}
			set
			{
				nsrbu();
				_core.gbepr = value;
			}
		}

		/// <summary>
		/// Timeout in miliseconds to wait for automatic socket reconnection when unexpected disconnect occurs.
		/// </summary>
		internal int wnkwo
		{
			get
			{
				nsrbu();
				return _core.augnb;
			}
			set
			{
				nsrbu();
				_core.augnb = value;
			}
		}

		/// <summary>
		/// Gets remote endpoint to remote host the Channel's socket is connected or trying to connect to.
		/// </summary>
		/// <returns>The remote endpoint, usually <see cref="IPEndPoint"/> instance.</returns>
		public EndPoint RemoteEndPoint
		{
			get
			{
				nsrbu();
				return _core.RemoteEndPoint;
			}
		}

		/// <summary>
		/// Gets local endpoint to local socket.
		/// </summary>
		/// <returns>The local endpoint, usually <see cref="IPEndPoint"/> instance.</returns>
		public EndPoint LocalEndPoint
		{
			get
			{
				nsrbu();
				return _core.LocalEndPoint;
			}
		}

		/// <summary>
		/// Gets socket information structure.
		/// </summary>
		public SocketInformation Information
		{
			get
			{
				nsrbu();
				return _core.Information;
			}
		}

		/// <summary>
		/// Gets value indicating whether Channel's socket is still connected to remote endpoint.
		/// </summary>
		public bool Connected
		{
			get
			{
				nsrbu();
				return _core.Connected;
			}
		}

		/// <summary>
		/// Returns <see cref="TlsSession"/> used for particular connection.
		/// </summary>
		public TlsSession Session
		{
			get
			{
				nsrbu();
				return _core.mgtvg;
			}
		}

		/// <summary>
		/// Returns <see cref="TlsCipher"/> used for particular connection.
		/// </summary>
		public TlsCipher Cipher
		{
			get
			{
				nsrbu();
				return _core.kdcsy;
			}
		}

		/// <summary>
		/// Returns an ASCII encoded identifier of the selected application level protocol.
		/// </summary>
		/// <returns>An ASCII encoded identifier of the successfully negotiated application level ALPN protocol.</returns>
		public string ApplicationProtocol
		{
			get
			{
				nsrbu();
				return _core.ecshf;
			}
		}

		/// <summary>
		/// Gets the server's identity given by certificate chain sent by remote host at established socket.
		/// </summary>
		public CertificateChain ServerCertificate
		{
			get
			{
				nsrbu();
				return _core.aoymt;
			}
		}

		/// <summary>
		/// Gets the local client's identity certificate sent to remote endpoint once established socket is established.
		/// </summary>
		public CertificateChain ClientCertificate
		{
			get
			{
				nsrbu();
				return _core.sxnxn;
			}
		}

		/// <summary>
		/// Gets a value indicating if transport-level data is being encrypted using TLS.
		/// </summary>
		/// <value><c>true</c> if transport-level data is being encrypted, otherwise <c>false</c>.</value>
		public bool IsSecure
		{
			get
			{
				nsrbu();
				return _core.whwil;
			}
		}

		/// <summary>
		/// Specifies whether client or server side handshake is to be performed on the established socket.
		/// </summary>
		public TlsConnectionEnd Entity
		{
			get
			{
				nsrbu();
				return _core.letze;
			}
		}

		/// <summary>
		/// Returns <see cref="TlsCompressionMethod"/> used for particular connection.
		/// </summary>
		public TlsCompressionMethod CompressionMethod
		{
			get
			{
				nsrbu();
				return _core.xlxze;
			}
		}

		/// <summary>
		/// Gets or sets <see cref="TlsParameters"/> used for negotiation.
		/// </summary>
		public TlsParameters Parameters
		{
			get
			{
				nsrbu();
				return uedub();
			}
			set
			{
				nsrbu();
				xnuyn(value);
			}
		}

		[SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		internal virtual void xnuyn(TlsParameters value)
		{
			_core.cymqm = value;
		}

		[SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		internal virtual TlsParameters uedub()
		{
			return _core.cymqm;
		}

		/// <summary>
		/// Gets or sets the level of debugging information after which it will be raised <see cref="Debug"/> event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("TlsDebug event API has been deprecated and will be removed. Use LogWriter instead.", false)]
		[Browsable(false)]
		public TlsDebugLevel DebugLevel
		{
			get
			{
				nsrbu();
				return _core.xcyib;
			}
			set
			{
				nsrbu();
				_core.xcyib = value;
			}
		}

		/// <summary>
		/// Raises the <see cref="Debug"/> event.
		/// </summary>
		/// <param name="e">A TlsDebugEventArgs that contains the event data.</param>
		[Browsable(false)]
		[Obsolete("TlsDebug event API has been deprecated and will be removed. Use LogWriter instead.", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnDebug(TlsDebugEventArgs e)
		{
			draralor.ssrqg.jfciu(_debugHandlers, handler =>
			{
				// Null entries in the handler list are skipped.
				if (handler != null)
				{
					handler(this, e);
				}
			});
		}

		/// <summary>
		/// Gets or sets the log writer used by the socket.
		/// </summary>
		public ILogWriter LogWriter
		{
			get
			{
				nsrbu();
				return _logger.dqren;
			}
			set
			{
				nsrbu();
				_logger.dqren = value;
			}
		}

		/// <summary>
		/// Gets socket factory interface which can be used to produce instances of this type.
		/// </summary>
		public ISocketFactory Factory
		{
			get
			{
				nsrbu();
				return _factory;
			}
		}

		/// <summary>
		/// Gets amount of data that has been received from the network and is available to be read.
		/// </summary>
		public int Available
		{
			get
			{
				nsrbu();
				return _core.Available;
			}
		}

		/// <summary>
		/// Session ID is not supported by this version of TLS.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("SessionID property has been deprecated and will be removed. Use the Session property instead.", true)]
		public string SessionID
		{
			get
			{
				nsrbu();
				return _core.vvjqf;
			}
		}

		/// <summary>
		/// Gets the logger which the logs and debugging information of the <see cref="TlsSocket"/> will be logged to.
		/// </summary>
		internal draralor.xzccw zivnw
		{
			get { return _logger; }
		}

		internal int zxhyo
		{
			get { return _instanceId; }
		}

		#endregion

		#region Handling of socket instance ID and ToString

		/// <summary>
		/// Returns string representing socket instance.
		/// </summary>
		/// <returns>String representing the instance.</returns>
		public override string ToString()
		{
			return _name;
		}

		/// <summary>
		/// Gets hash code for the instance.
		/// </summary>
		public override int GetHashCode()
		{
			// Equals is not overridden, so equality stays by reference. The unique id keeps hash
			// codes consistent with that.
			return _instanceId;
		}

		#endregion

		#region Core switching

		private void SetCore(draralor.hrrfj newCore)
		{
			// Settings are copied only when the core really changes. The copy happens before _core
			// is reassigned because CopySettings reads from the current _core.
			if (!object.ReferenceEquals(newCore, _core))
			{
				CopySettings(newCore);
			}
			_core = newCore;
		}

		/// <summary>
		/// Copies user-visible settings from the current core to target. Timeout is always copied.
		/// The connection and reconnection timeouts are copied only when they differ from Timeout.
		/// Example: with Timeout 30000, gbepr 30000 and augnb 5000, target gets Timeout 30000 and
		/// augnb 5000. Its gbepr stays whatever target holds after the Timeout assignment.
		/// </summary>
		private void CopySettings(draralor.khnwc target)
		{
			int timeout = _core.Timeout;
			target.Timeout = timeout;

			int connectionTimeout = _core.gbepr;
			if (connectionTimeout != timeout)
			{
				target.gbepr = connectionTimeout;
			}

			int reconnectionTimeout = _core.augnb;
			if (reconnectionTimeout != timeout)
			{
				target.augnb = reconnectionTimeout;
			}

			// Parameters, debug level, logger and zckgt follow, so the new core negotiates with
			// what was set on the socket before Negotiate.
			target.cymqm = _core.cymqm;
			target.xcyib = _core.xcyib;
			target.hwwxm = _core.hwwxm;
			target.zckgt = _core.zckgt;
		}

		private draralor.yndab CreateTls13Core()
		{
			var xport = new draralor.shxkd(_transport, _socket, this, _tls13EntryNodesFactory);
			var core = new draralor.yndab(xport, _logger);

			// Replays handlers registered before this core existed, as for the other cores.
			if (_debugHandlers.Count > 0)
			{
				draralor.ssrqg.jfciu(_debugHandlers, handler => AddDebugHandler(core, handler));
			}
			return core;
		}

		internal virtual bool hjmei(TlsParameters parameters)
		{
			// Both conditions must hold. Parameters that allow TLS 1.3 without hutfm stay on an
			// older core.
			return draralor.ulfpn.thhet(parameters, TlsVersion.TLS13) && parameters.hutfm;
		}

		private draralor.hrrfj SelectCore()
		{
			// The once-only flag is taken here rather than in Negotiate, so Negotiate,
			// NegotiateAsync and BeginNegotiate share it. vsbqj runs before this on every path, so
			// if vsbqj fails the flag stays free and negotiation can be tried again.
			if (!_negotiateCalled.gesqn())
			{
				throw new InvalidOperationException(NegotiateOnceMessage);
			}

			TlsParameters tlsParams = _core.cymqm;

			// The TLS 1.3 core is chosen only when the parameters enable TLS 1.3 and hutfm is set.
			// Otherwise the constructor's core preference picks between the task-based and the
			// classic core. In every branch the classic core is disposed and set to null unless it
			// becomes current; the task-based core is dropped only on the classic path.
			if (hjmei(tlsParams))
			{
				_logger.dzmko(LogLevel.Debug, "TLS", "Using TLS 1.3 core.");

				// switching to the TLS 1.3 core
				var newCore = CreateTls13Core();
				SetCore(newCore);

				// dispose legacy classic core if required
				if (_classicCore != null)
				{
					_classicCore.Dispose();
					_classicCore = null;
				}

				// the task-based core is kept for falling back to an older version
				if (_taskCore == null)
				{
					// The task-based core must exist here because SwitchToNegotiatedVersion always
					// falls back to _taskCore.
					CreateTaskBasedCore();
				}
			}
			else if (_preferTaskBasedCore)
			{
				_logger.dzmko(LogLevel.Debug, "TLS", "Using TLS 1.2 core.");

				// switching to the task-based TLS 1.2 core
				if (_taskCore == null)
				{
					CreateTaskBasedCore();
				}

				SetCore(_taskCore);

				// dispose legacy classic core if required
				if (_classicCore != null)
				{
					_classicCore.Dispose();
					_classicCore = null;
				}
			}
			else
			{
				_logger.dzmko(LogLevel.Debug, "TLS", "Using classic TLS core.");

				// switching to the legacy classic core
				if (_classicCore == null)
				{
					CreateClassicCore();
				}

				SetCore(_classicCore);

				// dispose task-based TLS 1.2 core if required
				if (_taskCore != null)
				{
					_taskCore.Dispose();
					_taskCore = null;
				}
			}

			return _core;
		}

		private void PerformNegotiation()
		{
			try
			{
				_core.wefdm();
			}
			catch (draralor.vzywm ex)
			{
				if (TryHandleVersionMismatch(ex))
				{
					// Each handled mismatch restarts the whole negotiation on the core chosen by
					// SwitchToNegotiatedVersion. Any other vzywm is logged and rethrown as
					// TlsException. Its message is built by odmne from either the alert's xlloi or
					// ex.Message.
					PerformNegotiation();
					return;
				}

				_logger.dzmko(LogLevel.Error, "TLS", ex.ToString());
				throw new TlsException(ex.asmcr.odmne<string>(alert => draralor.lokxk.obhrc(alert.xlloi), () => ex.Message), ex);
			}
		}

		/// <summary>
		/// Only a vzywm whose inner exception is a fngsc counts as a version mismatch. When this
		/// returns true, the core has already been switched.
		/// </summary>
		private bool TryHandleVersionMismatch(draralor.vzywm exception)
		{
			draralor.fngsc badRecord = exception.InnerException as draralor.fngsc;
			if (badRecord == null)
			{
				return false;
			}

			SwitchToNegotiatedVersion(exception, badRecord);
			return true;
		}

		/// <summary>
		/// Switches to the task-based core and sets rtdjf on its parameters to a value built from
		/// the rejected record's cdota and ukrgs. The next negotiation attempt then uses the
		/// version the peer asked for.
		/// </summary>
		private void SwitchToNegotiatedVersion(draralor.vzywm ex, draralor.fngsc badRecord)
		{
			draralor.fwocq correctVersion = badRecord.vsmdb;
			draralor.hrrfj sourceCore = _core;
			bool fromServer = (badRecord.ochul == draralor.exokn.aixxt);

			// Fallback is allowed only when the peer's version passes dwvtt and the current
			// parameters enable it. Otherwise the failure is fatal with a ProtocolVersion alert,
			// and the message depends on which side asked for the version.
			if (!draralor.lokxk.dwvtt(correctVersion) || !draralor.ulfpn.thhet(_core.cymqm, draralor.lmmig.itxad(correctVersion)))
			{
				_logger.dzmko(LogLevel.Error, "TLS", ex.ToString());

				string consequence = fromServer
					? "Server is trying to use {0} protocol that is not enabled at the client."
					: "Client is trying to use a version of TLS/SSL protocol that is not enabled at the server.";

				throw new TlsException(draralor.cdlnx.Fatal, draralor.qgcxo.ProtocolVersion, draralor.licmh.cubxy(consequence, new object[] { draralor.lokxk.upkdr(correctVersion) }), badRecord);
			}

			// SetCore must run while _core still points at the failed core, because CopySettings
			// reads timeouts, parameters and logger from _core. The old core is closed only after
			// that copy. The target is always the task-based core, which is why SelectCore keeps
			// one on the TLS 1.3 path.
			SetCore(_taskCore);
			sourceCore.Close();

			// _tls13Name is always logged as the preferred version, whichever core failed.
			string correctVersionString = TlsCipher.ulzxg(draralor.lmmig.hstib(badRecord.vsmdb));
			draralor.tjnvt.zrwmq(
				_logger,
				LogLevel.Info,
				"TLS",
				"Preferred TLS version: {0}, {1} is asking for {2}.",
				new object[]
				{
					_tls13Name,
					fromServer ? "server" : "client",
					correctVersionString
				});

			// proceed with negotiation again using the version requested by the peer
			_core.cymqm.rtdjf = new draralor.szllv(badRecord.cdota, badRecord.ukrgs);
		}

		private void CreateTaskBasedCore()
		{
			_taskCore = new draralor.chuoh(_socket)
			{
				pudvw = this
			};
			_taskCore.xclwb(_transport);

			// pass settings from the current core
			CopySettings(_taskCore);

			// Replays handlers registered before this core existed.
			if (_debugHandlers.Count > 0)
			{
				draralor.ssrqg.jfciu(_debugHandlers, handler => AddDebugHandler(_taskCore, handler));
			}
		}

		private void CreateClassicCore()
		{
			_classicCore = new draralor.bivtk(_socket)
			{
				nmack = this
			};
			_classicCore.equvm(_transport);
			_classicCore.ieegj(_negotiating);

			// pass settings from the current core
			CopySettings(_classicCore);

			if (_debugHandlers.Count > 0)
			{
				draralor.ssrqg.jfciu(_debugHandlers, handler => AddDebugHandler(_classicCore, handler));
			}
		}

		#endregion

		#region Asynchronous operations

		/// <summary>
		/// Disposes the socket asynchronously.
		/// </summary>
		public async Task DisposeAsync()
		{
			await DisposeAsync(true).ConfigureAwait(false);
		}

		/// <summary>
		/// Initiates <see cref="TlsSocket"/> establishment.
		/// </summary>
		/// <param name="remoteEP">Endpoint describing remote host.</param>
		/// <param name="callback">AsyncCallback delegate.</param>
		/// <param name="state">State that will be propagated to the callback.</param>
		/// <returns>Returns instance of the class implementing <see cref="IAsyncResult"/>.
		/// This instance can be used to check result of the operation or to wait for the operation.</returns>
		public IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state)
		{
			return oxgqu(remoteEP, callback, state);
		}

		internal virtual IAsyncResult oxgqu(EndPoint remoteEP, AsyncCallback callback, object state)
		{
			nsrbu();
			draralor.vcxwq.gptxd(remoteEP, "remoteEP");

			return ((draralor.khnwc)_core).BeginConnect(remoteEP, callback, state);
		}

		/// <summary>
		/// Initiates <see cref="TlsSocket"/> establishment.
		/// </summary>
		/// <param name="serverName">Name of the remote server.</param>
		/// <param name="serverPort">Port of the remote server.</param>
		/// <param name="callback">AsyncCallback delegate.</param>
		/// <param name="state">State that will be propagated to the callback.</param>
		/// <returns>Returns instance of the class implementing <see cref="IAsyncResult"/>.
		/// This instance can be used to check result of the operation or to wait for the operation.</returns>
		public IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state)
		{
			return ykkvq(serverName, serverPort, callback, state);
		}

		internal virtual IAsyncResult ykkvq(string serverName, int serverPort, AsyncCallback callback, object state)
		{
			nsrbu();
			draralor.vcxwq.qdupn(serverName, "serverName");
			draralor.vcxwq.gzahg(serverPort, "serverPort");

			return ((draralor.khnwc)_core).BeginConnect(serverName, serverPort, callback, state);
		}

		/// <summary>
		/// Completes an asynchronous request to establish a <see cref="TlsSocket"/>.
		/// </summary>
		/// <param name="asyncResult">Instance of the class implementing <see cref="IAsyncResult"/>
		/// returned from the corresponding BeginConnect method.</param>
		public void EndConnect(IAsyncResult asyncResult)
		{
			ceswu(asyncResult);
		}

		internal virtual void ceswu(IAsyncResult asyncResult)
		{
			nsrbu();
			_core.EndConnect(asyncResult);
		}

		/// <summary>
		/// Begins to wait for incoming connection.
		/// </summary>
		/// <param name="controlSocket">Specifies control socket that stands for established control connection.</param>
		/// <param name="callback">AsyncCallback delegate.</param>
		/// <param name="state">State that will be propagated to the callback.</param>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IAsyncResult BeginListen(ISocket controlSocket, AsyncCallback callback, object state)
		{
			nsrbu();
			mizsf();

			ISocketExt xm = GetSocketExt();
			controlSocket = UnwrapSocket(controlSocket);

			return xm.BeginListen(controlSocket, callback, state);
		}

		/// <summary>
		/// Completes an asynchronous request to listen for incoming connection.
		/// </summary>
		/// <param name="asyncResult">Instance of the class implementing <see cref="IAsyncResult"/>
		/// returned from the corresponding BeginListen method.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public EndPoint EndListen(IAsyncResult asyncResult)
		{
			nsrbu();
			mizsf();

			ISocketExt xm = GetSocketExt();
			return xm.EndListen(asyncResult);
		}

		/// <summary>
		/// Begins to accept an incoming connection.
		/// </summary>
		/// <param name="callback">AsyncCallback delegate.</param>
		/// <param name="state">State that will be propagated to the callback.</param>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IAsyncResult BeginAccept(AsyncCallback callback, object state)
		{
			nsrbu();
			lszlb();

			ISocketExt xm = GetSocketExt();

			return xm.BeginAccept(callback, state);
		}

		/// <summary>
		/// Completes an asynchronous request to accept an incoming connection.
		/// </summary>
		/// <param name="asyncResult">Instance of the class implementing <see cref="IAsyncResult"/> returned from the corresponding BeginAccept method.</param>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ISocket EndAccept(IAsyncResult asyncResult)
		{
			nsrbu();
			lszlb();

			ISocketExt xm = GetSocketExt();
			ISocket dataSocket = xm.EndAccept(asyncResult);
			// The accepted connection is wrapped in a new TlsSocket with the default core
			// preference. The caller owns it and must dispose it.
			return new TlsSocket(dataSocket);
		}

		/// <summary>
		/// Listen for incoming connections.
		/// </summary>
		/// <param name="controlSocket">Specifies control socket that stands for established control connection.</param>
		/// <returns>Returns <see cref="EndPoint"/> of the listening point which remote host should connect to.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public EndPoint Listen(ISocket controlSocket)
		{
			nsrbu();
			mizsf();

			try
			{
				ISocketExt xm = GetSocketExt();
				controlSocket = UnwrapSocket(controlSocket);

				return xm.Listen(controlSocket);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		/// <summary>
		/// Accept new incoming connection.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ISocket Accept()
		{
			nsrbu();
			lszlb();

			try
			{
				ISocketExt xm = GetSocketExt();
				ISocket dataSocket = xm.Accept();

				return new TlsSocket(dataSocket);
			}
			catch (TaskCanceledException e)
			{
				throw TlsException.debzo(e);
			}
		}

		/// <summary>
		/// Empty here; it is called after the disposed check and before any listen work.
		/// </summary>
		internal virtual void mizsf()
		{
		}

		internal virtual void lszlb()
		{
		}

		/// <summary>
		/// Begins to send data.
		/// </summary>
		/// <param name="buffer">An array of type <see cref="System.Byte"/> that contains the data to send.</param>
		/// <param name="offset">The position in the data buffer at which to begin sending data.</param>
		/// <param name="size">The number of bytes to send.</param>
		/// <param name="socketFlags">A bitwise combination of <see cref="SocketFlags"/> values.</param>
		/// <param name="callback">AsyncCallback delegate.</param>
		/// <param name="state">State that will be propagated to the callback.</param>
		public IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags,
			AsyncCallback callback, object state)
		{
			nsrbu();
			draralor.vcxwq.xlkrw(buffer, "buffer", offset, "offset", size, "size");

			// The flag taken here is released only in EndSend, so each BeginSend must be ended
			// before another send can start.
			if (!_sending.gesqn())
			{
				throw new InvalidOperationException("Another Send operation is in progress.");
			}

			return _core.BeginSend(buffer, offset, size, socketFlags, callback, state);
		}

		/// <summary>
		/// Completes an asynchronous request to send a data.
		/// </summary>
		/// <param name="asyncResult">Instance of the class implementing <see cref="IAsyncResult"/>
		/// returned from the corresponding BeginSend method.</param>
		public int EndSend(IAsyncResult asyncResult)
		{
			try
			{
				// nsrbu sits inside the try, so the send flag is released even when the socket has
				// been disposed.
				nsrbu();
				return _core.EndSend(asyncResult);
			}
			finally
			{
				_sending.ofmzz();
			}
		}

		/// <summary>
		/// Begins to receive data.
		/// </summary>
		/// <param name="buffer">The storage location for received data.</param>
		/// <param name="offset">The position in the host buffer at which to begin storing data.</param>
		/// <param name="size">The number of bytes to receive.</param>
		/// <param name="socketFlags">A bitwise combination of <see cref="System.Net.Sockets.SocketFlags"/> values.</param>
		/// <param name="callback">AsyncCallback delegate.</param>
		/// <param name="state">State that will be propagated to the callback.</param>
		public IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags,
			AsyncCallback callback, object state)
		{
			nsrbu();
			draralor.vcxwq.xlkrw(buffer, "buffer", offset, "offset", size, "size");

			if (!_receiving.gesqn())
			{
				throw new InvalidOperationException("Another Receive operation is in progress.");
			}

			// The flag taken here is released only in EndReceive.
			return _core.BeginReceive(buffer, offset, size, socketFlags, callback, state);
		}

		/// <summary>
		/// Completes an asynchronous request to receive a data.
		/// </summary>
		/// <param name="asyncResult">Instance of the class implementing <see cref="IAsyncResult"/>
		/// returned from the corresponding BeginReceive method.</param>
		public int EndReceive(IAsyncResult asyncResult)
		{
			nsrbu();

			try
			{
				return _core.EndReceive(asyncResult);
			}
			finally
			{
				_receiving.ofmzz();
			}
		}

		/// <summary>
		/// Base for beginning a TLS/SSL authentication procedure to check server identity.
		/// </summary>
		/// <param name="callback">AsyncCallback delegate.</param>
		/// <param name="state">State that will be propagated to the callback.</param>
		/// <returns>Returns instance of the class implementing <see cref="IAsyncResult"/>.
		/// This instance can be used to check result of the operation or to wait for the operation.</returns>
		public IAsyncResult BeginNegotiate(AsyncCallback callback, object state)
		{
			nsrbu();

			// The earlier state of _negotiating is saved so the finally block can restore it. The
			// flag is raised only while NegotiateCoreAsync runs up to its first incomplete await.
			// That span covers vsbqj, SelectCore and the start of negotiation. The flag is
			// restored before this method returns, even if that part throws.
			bool wasNegotiating = _negotiating.akfzm;
			Task task;

			try
			{
				_negotiating.gesqn();
				// An async method runs synchronously until its first await that does not finish at
				// once. Exceptions from nsrbu, vsbqj or SelectCore are therefore stored in the
				// task and surface at EndNegotiate, not here.
				task = NegotiateCoreAsync();
			}
			finally
			{
				if (wasNegotiating)
				{
					_negotiating.gesqn();
				}
				else
				{
					_negotiating.ofmzz();
				}
			}

			return draralor.fvrlk.iwkzl(callback, state, task);
		}

		/// <summary>
		/// Completes an asynchronous request to establish <see cref="TlsSocket"/>.
		/// </summary>
		/// <param name="asyncResult">Instance of the class implementing <see cref="IAsyncResult"/>
		/// returned from the corresponding BeginNegotiate method.</param>
		public void EndNegotiate(IAsyncResult asyncResult)
		{
			nsrbu();
			draralor.fvrlk.fdkvv(asyncResult);
		}

		/// <summary>
		/// Base for beginning a TLS/SSL authentication procedure to check server identity.
		/// </summary>
		public async Task NegotiateAsync()
		{
			await NegotiateCoreAsync().ConfigureAwait(false);
		}

		/// <summary>
		/// Initiates the shutdown of the TLS/SSL session on the socket.
		/// </summary>
		public async Task ShutdownAsync()
		{
			nsrbu();
			await _core.esdfu().ConfigureAwait(false);
		}

		/// <summary>
		/// Receives data from a connected <see cref="TlsSocket"/> asynchronously.
		/// </summary>
		public async Task<int> ReceiveAsync(ArraySegment<byte> buffer)
		{
			nsrbu();
			draralor.vcxwq.etyjn(buffer, "buffer");

			if (!_receiving.gesqn())
			{
				throw new InvalidOperationException("Another Receive operation is in progress.");
			}

			try
			{
				return await _core.qupvo(buffer).ConfigureAwait(false);
			}
			finally
			{
				_receiving.ofmzz();
			}
		}

		/// <summary>
		/// Sends data over a connected <see cref="TlsSocket"/> asynchronously.
		/// </summary>
		public async Task<int> SendAsync(ArraySegment<byte> buffer)
		{
			nsrbu();
			draralor.vcxwq.etyjn(buffer, "buffer");

			if (!_sending.gesqn())
			{
				throw new InvalidOperationException("Another Send operation is in progress.");
			}

			try
			{
				return await _core.hewyh(buffer).ConfigureAwait(false);
			}
			finally
			{
				_sending.ofmzz();
			}
		}

		private async Task NegotiateCoreAsync()
		{
			nsrbu();
			vsbqj();
			SelectCore();
			await PerformNegotiationAsync().ConfigureAwait(false);
		}

		private async Task PerformNegotiationAsync()
		{
			// The retry is decided inside the catch but awaited after it, so the next attempt runs
			// outside the handler. Otherwise this matches PerformNegotiation.
			bool retry = false;

			try
			{
				await _core.knnvp().ConfigureAwait(false);
			}
			catch (draralor.vzywm ex)
			{
				if (TryHandleVersionMismatch(ex))
				{
					retry = true;
				}
				else
				{
					_logger.dzmko(LogLevel.Error, "TLS", ex.ToString());
					throw new TlsException(ex.asmcr.odmne<string>(alert => draralor.lokxk.obhrc(alert.xlloi), () => ex.Message), ex);
				}
			}

			if (retry)
			{
				await PerformNegotiationAsync().ConfigureAwait(false);
			}
		}

		#endregion

		#region Transport

		/// <summary>
		/// The transport is built around a factory together with socketActive. The factory reads
		/// _logger when it runs, but the constructor assigns _logger only after calling this. The
		/// factory must therefore not run from inside the constructor.
		/// </summary>
		private draralor.eroju CreateTransport(ISocket socket, draralor.fvldy socketActive)
		{
			Func<draralor.eroju> factory = () =>
			{
				// When the flag reports mfuns, the underlying socket is closed through
				// qsgsb.ainvu, and qdsqv.xwnqp is returned instead of a real transport.
				if (socketActive.mfuns)
				{
					draralor.qsgsb.ainvu(new Action(socket.Close));
					return draralor.qdsqv.xwnqp;
				}

				var probe = draralor.rrfqa.ebkhd(socket);
				if (probe.nyidf)
				{
					// The socket is closed before the exception is thrown, so the caller gets the
					// error with the socket already closed.
					if (probe.tries.gdtyz)
					{
						draralor.qsgsb.ainvu(new Action(socket.Close));
						throw new InvalidOperationException(ChannelUnavailableMessage);
					}

					_logger.dzmko(LogLevel.Debug, "TLS", "Using modern transport layer.");
					return new draralor.nypdx(probe.tries.rfcmq());
				}

				// A socket for which nyidf is false goes through the legacy transport built
				// directly on the ISocket.
				_logger.dzmko(LogLevel.Debug, "TLS", "Using legacy transport layer.");
				return new draralor.tdnrv(socket);
			};

			return draralor.vcaqz.jiuhb(new draralor.uojgv(factory, draralor.mgqpo.nabbg), socketActive);
		}

		#endregion

		/// <summary>
		/// Returned by the Factory property. Each socket it makes uses the parameterless
		/// constructor and so a ProxySocket.
		/// </summary>
		private class SocketFactory : ISocketFactory
		{
			public ISocket CreateSocket()
			{
				return new TlsSocket();
			}
		}
	}
}
