/*
 * Gives callers a socket-style API over TLS 1.3 on top of a base socket and its transport channel.
 * Before Secure or SecureAsync, sends go straight to the inner channel and receives to the base
 * socket; after it, both go through a Tls13Channel that the handshake builds. The blocking methods
 * wait on the same Task-based paths that the async and Begin/End methods use, and most public
 * entry points turn a ChannelException into a TlsException. State shared across calls includes the
 * active channel, the channel that Close must release, a dispatcher that answers availability
 * queries, and atomic flags for secure-started, receive-ended and receive-shut-down. The
 * connection state that the handshake fills backs the session, cipher, protocol and certificate
 * properties.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	internal class Tls13Socket : ISocketEx, ITlsSocketEx, IDisposable, IAsyncSocketEx
	{
		/// <summary>
		/// Used as the third timeout given to ExtendedTimeouts in the constructor: 60000 ms, that
		/// is 60 seconds.
		/// </summary>
		public const int DefaultTimeoutMilliseconds = 60000;
		private const string BaseSocketNotSupportedThisFunctionalityErrorMessage = "This functionality is not supported by this socket type.";
		private const string RenegotiationNotSupportedErrorMesage = "Renegotiation is not supported by the TLS 1.3 protocol.";
		/// <summary>
		/// An already-completed task with result 1. The first Poll therefore has no wait to finish,
		/// and because the result is non-zero it is not taken as end of stream.
		/// </summary>
		private static readonly Task<int> CompletedKeepAliveTask = CompletedTasks.FromResult(1);
		private readonly Tls13Context _context;
		/// <summary>
		/// Wrapped by PreventReentranceHangs in the constructor, and used only through
		/// WithInnerSocketExt.
		/// </summary>
		private readonly Func<Maybe<ISocketExt>> _innerSocketExtGetter;
		private readonly ICommonLog _log;
		private readonly ITransportChannel _innerChannel;
		private readonly AtomicFlag _secureStarted;
		private readonly AtomicFlag _receiveEnded;
		private readonly Rebex.Net.TlsSocket _rebexTlsSocket;
		/// <summary>
		/// True only when the constructor created the TlsSocket itself. Close and CloseAsync close
		/// that socket only in this case.
		/// </summary>
		private readonly bool _ownsRebexTlsSocket;
		private readonly ISocket _baseSocket;
		private readonly ChannelDispatcher _dispatcher;
		/// <summary>
		/// The pending peek-wait started by PollReceiveReady. A completed result of 0 is treated as
		/// the peer ending the stream.
		/// </summary>
		private Task<int> _keepAliveTask;
		private TlsParameters _parameters;
		private readonly ExtendedTimeouts _timeouts;
		/// <summary>
		/// Holds the channel only while it is active. ClearChannel resets it on Unsecure, on close
		/// and at end of stream, and IsSecured reads it.
		/// </summary>
		private Maybe<ITls13Channel> _channel;
		/// <summary>
		/// Set together with _channel by SecureCoreAsync but never cleared. Close can therefore
		/// still dispose the TLS channel after _channel has been reset.
		/// </summary>
		private Maybe<ITls13Channel> _channelToClose;
		private ReferenceHost _serverName;
		private readonly AtomicFlag _receiveShutDown;
		private Maybe<ITlsConnectionState> _connectionState;

		public Tls13Socket(Tls13SocketParameters tls13SocketParameters, ICommonLog log)
		{
			_innerChannel = tls13SocketParameters.Channel;
			_baseSocket = tls13SocketParameters.BaseSocket;
			_context = tls13SocketParameters.Context;
			_timeouts = new ExtendedTimeouts(TimeSpan.MaxValue, TimeSpan.MaxValue, TimeSpan.FromMilliseconds(DefaultTimeoutMilliseconds));
			_dispatcher = ChannelDispatcher.Create(_innerChannel);
			_connectionState = Maybe<ITlsConnectionState>.Nothing;
			// An externally supplied TlsSocket is used as it is; otherwise a new one is created
			// and owned here (see _ownsRebexTlsSocket).
			_rebexTlsSocket = tls13SocketParameters.TlsSocket ?? new Rebex.Net.TlsSocket();
			_ownsRebexTlsSocket = tls13SocketParameters.TlsSocket == null;
			_channel = _channelToClose = Maybe<ITls13Channel>.Nothing;
			// Goes through the Parameters setter, so locked parameters from the TlsSocket are
			// cloned and not shared.
			Parameters = _rebexTlsSocket.Parameters;
			_innerSocketExtGetter = GetInnerSocketExt;
			_innerSocketExtGetter = _innerSocketExtGetter.PreventReentranceHangs();
			_secureStarted = new AtomicFlag();
			_keepAliveTask = CompletedKeepAliveTask;
			_log = log;
			_receiveEnded = new AtomicFlag();
			_receiveShutDown = new AtomicFlag();
		}
		public event EventHandler<TlsDebugEventArgs> DebugStatement;
		/// <summary>
		/// When secured, mode is ignored and readiness means data can be read or the stream has
		/// ended. When not secured, an already-ended receive reports ready without polling the base
		/// socket.
		/// </summary>
		public bool Poll(int microSeconds, SocketSelectMode mode)
		{
			try
			{
				if (_channel.IsSomething)
				{
					return PollReceiveReady(microSeconds, _channel.Something());
				}
				return _receiveEnded.IsSet || _baseSocket.Poll(microSeconds, mode);
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		/// <summary>
		/// Loops until data is buffered, the peer ends the stream or the time runs out.
		/// Thread.Sleep(0) yields once before the pending wait is checked again. When the wait
		/// completes with a non-zero result and nothing is buffered, a new peek-wait is started and
		/// the deadline is checked.
		/// </summary>
		private bool PollReceiveReady(int microSeconds, IKeepAliveChannel channel)
		{
			int start = Environment.TickCount;
			while (true)
			{
				if (!_keepAliveTask.IsCompleted)
				{
					Thread.Sleep(0);
					if (!_keepAliveTask.IsCompleted)
					{
						if (IsNotExpired(microSeconds, start))
						{
							continue;
						}
						return false;
					}
				}
				_keepAliveTask.WaitWithoutIntervention();
				int result = _keepAliveTask.Result;
				if (AvailableInternal > 0)
				{
					return true;
				}
				// A zero result means end of stream. This is latched so later Poll and Receive
				// calls return at once, and true is returned because a read would no longer block.
				if (result == 0)
				{
					_receiveEnded.TrySet();
					ClearChannel();
					return true;
				}
				// The infinite read timeout is used because the Poll deadline is enforced here by
				// IsNotExpired, not by the channel.
				_keepAliveTask = channel.WaitForDataAsync(ReceiveMode.Peek, Timeouts.Infinite.Read);
				if (!IsNotExpired(microSeconds, start))
				{
					return false;
				}
			}
		}
		/// <summary>
		/// Converts elapsed milliseconds to microseconds in long arithmetic so the multiplication
		/// cannot overflow int. For example, with microSeconds 2500, 2 ms elapsed gives 2000 &lt;
		/// 2500 (not expired) and 3 ms gives 3000 (expired).
		/// </summary>
		private static bool IsNotExpired(int microSeconds, int start)
		{
			return (long)(Environment.TickCount - start) * 1000 < (long)microSeconds;
		}
		public int Send(byte[] buffer)
		{
			return Send(buffer, 0, buffer.Length, SocketFlags.None);
		}
		public int Send(byte[] buffer, SocketFlags socketFlags)
		{
			return Send(buffer, 0, buffer.Length, socketFlags);
		}
		public int Send(byte[] buffer, int size, SocketFlags socketFlags)
		{
			return Send(buffer, 0, size, socketFlags);
		}
		public int Send(byte[] buffer, int offset, int size)
		{
			return Send(buffer, offset, size, SocketFlags.None);
		}
		public int Send(ArraySegment<byte> buffer)
		{
			return Send(buffer.Array, buffer.Offset, buffer.Count, SocketFlags.None);
		}
		/// <summary>
		/// Blocks on SendAsync, which routes to the TLS channel when secured or to the inner
		/// channel with the Timeout limit otherwise.
		/// </summary>
		public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			try
			{
				Task<int> asyncTask = SendAsync(buffer, offset, size);
				asyncTask.WaitWithoutIntervention();
				return asyncTask.Result;
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		public int Receive(byte[] buffer)
		{
			return Receive(buffer, 0, buffer.Length, SocketFlags.None);
		}
		public int Receive(byte[] buffer, SocketFlags socketFlags)
		{
			return Receive(buffer, 0, buffer.Length, socketFlags);
		}
		public int Receive(byte[] buffer, int size, SocketFlags socketFlags)
		{
			return Receive(buffer, 0, size, socketFlags);
		}
		public int Receive(byte[] buffer, int offset, int size)
		{
			return Receive(buffer, offset, size, SocketFlags.None);
		}
		public int Receive(ArraySegment<byte> buffer)
		{
			return Receive(buffer.Array, buffer.Offset, buffer.Count, SocketFlags.None);
		}
		/// <summary>
		/// Blocks on ReceiveAsync, so the receive-shut-down and end-of-stream checks apply here
		/// too.
		/// </summary>
		public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			try
			{
				Task<int> asyncTask = ReceiveAsync(buffer, offset, size);
				asyncTask.WaitWithoutIntervention();
				return asyncTask.Result;
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		public void Secure()
		{
			SecureCoreAsync().WaitWithoutIntervention();
		}
		public void Renegotiate()
		{
			// Always throws, because TLS 1.3 has no renegotiation.
			throw new InvalidOperationException(RenegotiationNotSupportedErrorMesage);
		}
		public void Unsecure()
		{
			try
			{
				// TryReset fails when Secure was never started, so Unsecure on an unsecured socket
				// throws; success also allows a later Secure.
				if (!_secureStarted.TryReset())
				{
					throw new InvalidOperationException("Socket has not been secured yet.");
				}
				Maybe<ITls13Channel> channel = _channel;
				// The channel is cleared before it is disposed, so IsSecured and the send and
				// receive routing switch back to the plain paths first.
				ClearChannel();
				if (channel.IsSomething)
				{
					channel.Something().Dispose();
				}
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		public void Connect(EndPoint remoteEP)
		{
			// Records the IP address text as the server name for a later handshake, unless the
			// parameters' CommonName overrides it.
			SetServerNameByEndPoint(remoteEP);
			_baseSocket.Connect(remoteEP);
		}
		public void Connect(string serverName, int serverPort)
		{
			_serverName = new ReferenceHost(serverName);
			_baseSocket.Connect(serverName, serverPort);
		}
		public object GetOption(object option)
		{
			return null;
		}
		public void Shutdown(SocketShutdown how)
		{
			ShutdownAsync(how).Wait();
		}
		public void Close()
		{
			try
			{
				_log.Write(LogLevel.Debug, "TLS", "Closing TLS socket.");
				ClearChannel();
				// Once a TLS channel has been created, it is disposed instead of the base socket
				// being closed directly.
				if (_channelToClose.IsSomething)
				{
					_channelToClose.Something().Dispose();
				}
				else
				{
					_baseSocket.Close();
				}
				if (_ownsRebexTlsSocket)
				{
					_rebexTlsSocket.Close();
				}
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		public string ServerName
		{
			get
			{
				// An unspecified ReferenceHost is reported as an empty string, and the setter maps
				// null or empty back to unspecified.
				if (!_serverName.IsSpecified)
				{
					return string.Empty;
				}
				return _serverName.Name;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					_serverName = default(ReferenceHost);
					return;
				}
				_serverName = new ReferenceHost(value);
			}
		}
		public void Dispose()
		{
			Close();
		}
		public EndPoint Listen(ISocket controlSocket)
		{
			throw new NotSupportedException("This method is no longer supported.");
		}
		public ISocket Accept()
		{
			throw new NotSupportedException("This method is no longer supported.");
		}
		public Socket InnerSocket => SocketUnwrapper.Unwrap(_baseSocket).Socket.SomethingOr(null);
		public int Timeout
		{
			get { return _timeouts.ReadTimeout; }
			// Sets the timeouts through ExtendedTimeouts, then applies only the effective read
			// timeout to the base socket.
			set
			{
				_timeouts.SetTimeout(value);
				_baseSocket.Timeout = _timeouts.EffectiveReadTimeout;
			}
		}
		public int ReadTimeout
		{
			get { return _timeouts.ReadTimeout; }
			set
			{
				_timeouts.SetReadTimeout(value);
				// Sets the underlying System.Net.Sockets.Socket's ReceiveTimeout when one can be
				// unwrapped; otherwise sets the base socket's single Timeout.
				Maybe<Socket> innerSocket = SocketUnwrapper.Unwrap(_baseSocket).Socket;
				if (innerSocket.IsSomething)
				{
					innerSocket.Something().ReceiveTimeout = _timeouts.EffectiveReadTimeout;
				}
				else
				{
					_baseSocket.Timeout = _timeouts.EffectiveReadTimeout;
				}
			}
		}
		public int WriteTimeout
		{
			get { return _timeouts.WriteTimeout; }
			set
			{
				_timeouts.SetWriteTimeout(value);
				// The fallback writes the effective write timeout into the same single Timeout
				// that ReadTimeout uses.
				Maybe<Socket> innerSocket = SocketUnwrapper.Unwrap(_baseSocket).Socket;
				if (innerSocket.IsSomething)
				{
					innerSocket.Something().SendTimeout = _timeouts.EffectiveWriteTimeout;
				}
				else
				{
					_baseSocket.Timeout = _timeouts.EffectiveWriteTimeout;
				}
			}
		}
		public EndPoint RemoteEndPoint => _baseSocket.RemoteEndPoint;
		public EndPoint LocalEndPoint => _baseSocket.LocalEndPoint;
		public SocketInformation Information => new SocketInformation(_baseSocket);
		public bool Connected => _baseSocket.Connected;
		public TlsSession Session
		{
			get
			{
				try
				{
					// Yields the first session state of an established connection, wrapped in a
					// TlsSession, and null before the handshake completes.
					return _connectionState.Where(state => state.IsEstablished)
						.Select(state => System.Linq.Enumerable.FirstOrDefault(state.SessionStates))
						.Select(sessionState => new TlsSession(sessionState))
						.SomethingOr(null);
				}
				catch (ChannelException exception)
				{
					throw TlsException.Wrap(exception);
				}
			}
		}
		public TlsCipher CipherSuite
		{
			get
			{
				try
				{
					// Returns TlsCipher.None before any handshake has created a connection state;
					// once one exists, returns null until the connection is established.
					if (!_connectionState.IsNothing)
					{
						return _connectionState.Where(state => state.IsEstablished).Select(state => state.Cipher).Flatten()
							.SomethingOr(null);
					}
					return TlsCipher.None;
				}
				catch (ChannelException exception)
				{
					throw TlsException.Wrap(exception);
				}
			}
		}
		public string ApplicationProtocol
		{
			get
			{
				try
				{
					// An empty or null negotiated protocol is reported as null.
					return _connectionState.Where(state => state.IsEstablished)
						.Select(state => !string.IsNullOrEmpty(state.ApplicationProtocol) ? state.ApplicationProtocol : null)
						.SomethingOrElse(() => null);
				}
				catch (ChannelException exception)
				{
					throw TlsException.Wrap(exception);
				}
			}
		}
		public CertificateChain LocalCertificateChain
		{
			get
			{
				try
				{
					// Flatten collapses the nested Maybe values from the optional certificates and
					// the optional chain, so a missing level yields null.
					return _connectionState.Where(state => state.IsEstablished)
						.Select(state => state.Certificates.Select(certificates => certificates.LocalChain).Flatten()).Flatten()
						.SomethingOr(null);
				}
				catch (ChannelException exception)
				{
					throw TlsException.Wrap(exception);
				}
			}
		}
		public CertificateChain RemoteCertificateChain
		{
			get
			{
				try
				{
					return _connectionState.Where(state => state.IsEstablished)
						.Select(state => state.Certificates.Select(certificates => certificates.RemoteChain).Flatten()).Flatten()
						.SomethingOr(null);
				}
				catch (ChannelException exception)
				{
					throw TlsException.Wrap(exception);
				}
			}
		}
		public bool IsSecured => _channel.IsSomething;
		public TlsConnectionEnd ConnectionEnd => Parameters.Entity;
		public TlsCompressionMethod CompressionMethod => TlsCompressionMethod.None;
		public TlsParameters Parameters
		{
			get { return _parameters; }
			set
			{
				// Parameters that are locked cannot be replaced while in use. A null value becomes
				// a fresh TlsParameters, and a locked value is cloned so this socket gets its own
				// copy.
				if (_parameters != null && _parameters.Locked)
				{
					throw new InvalidOperationException("Cannot change parameters that are being used for a socket at the moment.");
				}
				if (value == null)
				{
					value = new TlsParameters();
				}
				_parameters = (value.Locked ? value.Clone() : value);
			}
		}
		public TlsDebugLevel DebugLevel { get; set; }
		public ILogWriter LogWriter { get; set; }
		public int Available
		{
			get
			{
				try
				{
					return AvailableInternal;
				}
				catch (ChannelException exception)
				{
					throw TlsException.Wrap(exception);
				}
			}
		}
		public string ExportedKeyingMaterial => null;
		public bool WaitForInput(int microSeconds)
		{
			return Poll(microSeconds, SocketSelectMode.SelectRead);
		}
		private void SetServerNameByEndPoint(EndPoint remoteEP)
		{
			IPEndPoint ipEndPoint = remoteEP as IPEndPoint;
			// Only an IPEndPoint with an address gives a server name; any other endpoint type
			// clears it.
			_serverName = ((ipEndPoint != null && ipEndPoint.Address != null) ? new ReferenceHost(ipEndPoint.Address.ToString()) : default(ReferenceHost));
		}
		private HandshakeSettings CreateHandshakeSettings()
		{
			// A fresh connection state is made for each handshake and handed to the callbacks, so
			// the handshake fills the object that the Session, CipherSuite and certificate
			// properties read.
			_connectionState = Maybe.From<ITlsConnectionState>(new TlsConnectionState());
			ReadOnlySegment<CipherSuiteInfo> cipherSuites = _parameters.GetCipherSuites();
			SignatureScheme[] signatureSchemes = TlsParametersConverter.GetSignatureSchemes(_parameters);
			NamedGroup[] namedGroups = TlsParametersConverter.GetNamedGroups(_parameters);
			KeyShareGroup[] keyShareGroups = TlsParametersConverter.GetKeyShareGroups(_parameters);
			ReadOnlySegment<TlsSessionState> sessions;
			// Offers the single stored session for resumption when the parameters hold a non-empty
			// one; otherwise none is offered.
			if (_parameters.Session != null && !_parameters.Session.IsEmpty)
			{
				sessions = new TlsSessionState[] { _parameters.Session.State.Something() };
			}
			else
			{
				sessions = ReadOnlySegment<TlsSessionState>.Empty;
			}
			CertificateCallbacks certificateCallbacks = new CertificateCallbacks(_rebexTlsSocket, _parameters);
			SessionStore sessionStore = new SessionStore(_parameters);
			HandshakeSettings settings = new HandshakeSettings(cipherSuites, signatureSchemes, namedGroups);
			settings.KeyShareGroups = keyShareGroups;
			// A non-empty CommonName takes precedence over the name recorded by Connect or the
			// ServerName setter.
			settings.ServerName = string.IsNullOrEmpty(_parameters.CommonName) ? _serverName : new ReferenceHost(_parameters.CommonName);
			settings.Parameters = _parameters;
			settings.ResumptionEnabled = true;
			settings.Sessions = sessions;
			settings.Callbacks.CertificateVerifier = Maybe.From<ICertificateVerifier>(certificateCallbacks);
			settings.Callbacks.CertificateProvider = Maybe.From<ICertificateProvider>(certificateCallbacks);
			settings.Callbacks.SessionStore = Maybe.From<ISessionStore>(sessionStore);
			settings.Callbacks.ConnectionState = _connectionState;
			return settings;
		}
		/// <summary>
		/// Also detaches the dispatcher, so Available reflects the plain transport again.
		/// </summary>
		private void ClearChannel()
		{
			_channel = Maybe<ITls13Channel>.Nothing;
			if (_dispatcher != null)
			{
				_dispatcher.Channel = null;
			}
		}
		/// <summary>
		/// Throws NotSupportedException when the base socket does not implement ISocketExt.
		/// </summary>
		private TR WithInnerSocketExt<TR>(Func<ISocketExt, TR> func)
		{
			Maybe<ISocketExt> maybe = _innerSocketExtGetter();
			if (maybe.IsSomething)
			{
				return func(maybe.Something());
			}
			throw new NotSupportedException(BaseSocketNotSupportedThisFunctionalityErrorMessage);
		}
		/// <summary>
		/// Blocks until the dispatcher reports how many bytes are available from the current
		/// channel.
		/// </summary>
		private int AvailableInternal
		{
			get
			{
				Task<int> task = _dispatcher.GetAvailableAsync();
				task.WaitWithoutIntervention();
				return task.Result;
			}
		}
		public SocketState GetConnectionState()
		{
			try
			{
				SocketState socketState = SocketHelpers.GetConnectionState(_baseSocket);
				// Reports Connected while buffered data remains, even if the base socket is no
				// longer connected, so that data can still be read.
				if (socketState == SocketState.Connected || HasAvailableData())
				{
					return SocketState.Connected;
				}
				return SocketState.NotConnected;
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		private bool HasAvailableData()
		{
			return AvailableInternal > 0;
		}
		public IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state)
		{
			SetServerNameByEndPoint(remoteEP);
			return WithInnerSocketExt(delegate(ISocketExt socket)
			{
				return socket.BeginConnect(remoteEP, callback, state);
			});
		}
		public IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state)
		{
			_serverName = new ReferenceHost(serverName);
			return WithInnerSocketExt(delegate(ISocketExt socket)
			{
				return socket.BeginConnect(serverName, serverPort, callback, state);
			});
		}
		public void EndConnect(IAsyncResult asyncResult)
		{
			WithInnerSocketExt(DelegateHelpers.ToFunc<ISocketExt>(delegate(ISocketExt socket)
			{
				socket.EndConnect(asyncResult);
			}));
		}
		public IAsyncResult BeginListen(ISocket controlSocket, AsyncCallback callback, object state)
		{
			throw new NotSupportedException("This method is no longer supported.");
		}
		public EndPoint EndListen(IAsyncResult asyncResult)
		{
			throw new NotSupportedException("This method is no longer supported.");
		}
		public IAsyncResult BeginAccept(AsyncCallback callback, object state)
		{
			throw new NotSupportedException("This method is no longer supported.");
		}
		public ISocket EndAccept(IAsyncResult asyncResult)
		{
			throw new NotSupportedException("This method is no longer supported.");
		}
		public IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state)
		{
			ReadOnlySegment<byte> segment = Segment.Create(buffer, offset, size);
			try
			{
				// Uses the same routing as SendAsync. The TLS channel gets its timeouts from the
				// configuration built in SecureCoreAsync, so only the plain path is wrapped with
				// Timeout.
				Task<int> task = (_channel.IsSomething ? _channel.Something().SendAsync(segment) : _innerChannel.SendAsync(segment).WithTimeout(Timeout));
				return LightAsyncResult.Create(callback, state, task);
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		public int EndSend(IAsyncResult asyncResult)
		{
			try
			{
				return LightAsyncResult.End<int>(asyncResult);
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		public IAsyncResult BeginReceive(
			byte[] buffer,
			int offset,
			int size,
			SocketFlags socketFlags,
			AsyncCallback callback,
			object state)
		{
			ReadOnlySegment<byte> segment = Segment.Create(buffer, offset, size);
			try
			{
				// When not secured, reads from the inner channel with the Timeout limit. This
				// differs from the blocking Receive, which reads the base socket directly.
				Task<int> task = (_channel.IsSomething ? _channel.Something().ReceiveAsync(segment) : _innerChannel.ReceiveAsync(segment).WithTimeout(Timeout));
				return LightAsyncResult.Create(callback, state, task);
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		public int EndReceive(IAsyncResult asyncResult)
		{
			try
			{
				return LightAsyncResult.End<int>(asyncResult);
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		public IAsyncResult BeginSecure(AsyncCallback callback, object state)
		{
			Task task = SecureAsync();
			return LightAsyncResult.Create(callback, state, task);
		}
		public void EndSecure(IAsyncResult asyncResult)
		{
			LightAsyncResult.End(asyncResult);
		}
		public async Task SecureAsync()
		{
			await SecureCoreAsync().ConfigureAwait(false);
		}
		public async Task<int> ReceiveAsync(ArraySegment<byte> buffer)
		{
			try
			{
				return await ReceiveAsync(buffer.Array, buffer.Offset, buffer.Count).ConfigureAwait(false);
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		public async Task<int> SendAsync(ArraySegment<byte> buffer)
		{
			try
			{
				return await SendAsync(buffer.Array, buffer.Offset, buffer.Count).ConfigureAwait(false);
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		public async Task ShutdownAsync()
		{
			try
			{
				await ShutdownAsync(SocketShutdown.Send).ConfigureAwait(false);
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		private async Task SecureCoreAsync()
		{
			// Throws on a second Secure call until Unsecure resets the flag.
			if (!_secureStarted.TrySet())
			{
				throw new InvalidOperationException("Socket is already secured.");
			}
			// Defaults must be applied before validation, and the final adjustments after it,
			// because the handshake settings are built from the result.
			_parameters = _parameters.ApplyDefaults();
			_parameters.VerifyOrThrow();
			_parameters.ApplyFinalSubtleties();
			HandshakeSettings settings = CreateHandshakeSettings();
			// Any connection end other than Client is configured as the server role.
			ChannelRole role = Parameters.Entity != TlsConnectionEnd.Client ? ChannelRole.Server : ChannelRole.Client;
			ChannelConfiguration configuration = new ChannelConfiguration(role, _timeouts, TlsParametersConverter.GetKeyShareGroups(_parameters), settings.Callbacks);
			Tls13Channel channel = new Tls13Channel(_innerChannel, _context, _log, configuration);
			// The channel is published before the handshake is awaited, so during the handshake
			// IsSecured is already true and sends and receives go through the new channel.
			_dispatcher.Channel = channel;
			_channel = _channelToClose = Maybe.From<ITls13Channel>(channel);
			await channel.HandshakeAsync(settings).ConfigureAwait(false);
			_log.WriteFormat(LogLevel.Info, "TLS", "Connection secured using cipher: {0}.", new object[] { CipherSuite });
		}
		private Task<int> ReceiveAsync(byte[] buffer, int offset, int size)
		{
			ReadOnlySegment<byte> segment = Segment.Create(buffer, offset, size);
			// A receive shutdown takes precedence and throws, even if the stream has already
			// ended.
			if (_receiveShutDown.IsSet)
			{
				throw new TlsException("Could not receive data. (Receive) channel is invalid/disposed.");
			}
			if (_receiveEnded.IsSet)
			{
				// After end of stream, returns 0 at once without touching the channel.
				return CompletedTasks.Zero;
			}
			return ReceiveCoreAsync(buffer, offset, size, segment);
		}
		private async Task<int> ReceiveCoreAsync(byte[] buffer, int offset, int size, ReadOnlySegment<byte> segment)
		{
			// The unsecured path reads the base socket synchronously and wraps the count in a
			// completed task.
			Task<int> receiveTask = _channel.IsSomething ? _channel.Something().ReceiveAsync(segment) : TaskHelpers.FromResult(_baseSocket.Receive(buffer, offset, size, SocketFlags.None));
			int received = await receiveTask.ConfigureAwait(false);
			// A zero-byte read means end of stream, which is latched for Poll and later receives.
			if (received == 0)
			{
				_receiveEnded.TrySet();
			}
			return received;
		}
		private Task<int> SendAsync(byte[] buffer, int offset, int size)
		{
			ReadOnlySegment<byte> segment = Segment.Create(buffer, offset, size);
			return _channel.IsSomething ? _channel.Something().SendAsync(segment) : _innerChannel.SendAsync(segment).WithTimeout(Timeout);
		}
		private async Task ShutdownAsync(SocketShutdown how)
		{
			try
			{
				// Shutting down the receive side only sets a local flag, and nothing is sent to
				// the peer.
				if (how == SocketShutdown.Receive)
				{
					_receiveShutDown.TrySet();
					return;
				}
				if (_channel.IsSomething)
				{
					// For Send or Both, the TLS channel shuts down its own sending side; without
					// one, the base socket is shut down through InvokeSafely.
					await _channel.Something().ShutdownAsync().ConfigureAwait(false);
				}
				else
				{
					DelegateHelpers.InvokeSafely(() => _baseSocket.Shutdown(how));
				}
			}
			finally
			{
				// In the finally block, Both marks the receive side as shut down even if the
				// send-side shutdown throws.
				if (how == SocketShutdown.Both)
				{
					_receiveShutDown.TrySet();
				}
			}
		}
		/// <summary>
		/// Follows the same order as Close, but awaits the channel's asynchronous close instead of
		/// disposing it.
		/// </summary>
		public async Task CloseAsync()
		{
			try
			{
				ClearChannel();
				if (_channelToClose.IsSomething)
				{
					await _channelToClose.Something().CloseAsync().ConfigureAwait(false);
				}
				else
				{
					_baseSocket.Close();
				}
				if (_ownsRebexTlsSocket)
				{
					_rebexTlsSocket.Close();
				}
			}
			catch (ChannelException exception)
			{
				throw TlsException.Wrap(exception);
			}
		}
		/// <summary>
		/// Gives an empty Maybe when the base socket does not implement ISocketExt, which makes
		/// WithInnerSocketExt throw NotSupportedException.
		/// </summary>
		private Maybe<ISocketExt> GetInnerSocketExt()
		{
			ISocketExt socketExt = _baseSocket as ISocketExt;
			if (socketExt != null)
			{
				return Maybe.From(socketExt);
			}
			return Maybe.Empty<ISocketExt>();
		}
	}
}
