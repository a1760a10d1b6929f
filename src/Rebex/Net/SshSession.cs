using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// An SSH 2.0 client session (RFC 4253, 4252, 4254) over a connected socket: version exchange
	/// and key exchange (<see cref="Negotiate"/>), user authentication and channels.
	/// </summary>
	public partial class SshSession : IDisposable
	{
		private const string ClientVersion = "SSH-2.0-NetworkingSsh_1.0";
		private const int MaxPacketSize = 32768;
		private const int DefaultWindowSize = 2 * 1024 * 1024;

		private readonly ISocket socket;
		private readonly object sendLock = new object();
		private readonly object receiveLock = new object();
		private readonly Dictionary<uint, SshChannel> channels = new Dictionary<uint, SshChannel>();
		private cdheo sendState = new SshNoneState();
		private cdheo receiveState = new SshNoneState();
		private byte[] receiveBuffer = new byte[MaxPacketSize + 1024];
		private byte[] sessionId;
		private byte[] clientVersion;
		private byte[] serverVersion;
		private string serverIdentification;
		private SshParameters parameters = new SshParameters();
		private ILogWriter logWriter;
		private SshOptions options;
		private SshState state;
		private SshCipher cipher;
		private SshPublicKey serverKey;
		private bool serviceAccepted;
		private bool authenticated;
		private string userName;
		private uint nextChannelId;
		private NegotiateAuthentication gssapi;

		// the Kerberos 5 mechanism, 1.2.840.113554.1.2.2, DER-encoded (RFC 4462 §3.2)
		private static readonly byte[] KerberosOid = { 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x12, 0x01, 0x02, 0x02 };

		/// <summary>
		/// Occurs when the server sends a banner during authentication.
		/// </summary>
		public event EventHandler<SshMessageEventArgs> BannerReceived;

		/// <summary>
		/// Occurs when the server's host key is known, before the keys are used; a handler that
		/// does not set Accept ends the session. Without a handler any key is accepted.
		/// </summary>
		public event EventHandler<SshFingerprintEventArgs> FingerprintCheck;

		/// <summary>
		/// Occurs when the server asks keyboard-interactive questions.
		/// </summary>
		public event EventHandler<SshAuthenticationRequestEventArgs> AuthenticationRequest;

		/// <summary>
		/// Creates a session over a socket connected to an SSH server.
		/// </summary>
		public SshSession(ISocket socket)
		{
			if (socket == null)
				throw new ArgumentNullException("socket");
			this.socket = socket;
		}

		/// <summary>Gets the underlying socket.</summary>
		public ISocket Socket
		{
			get { return socket; }
		}

		/// <summary>Gets or sets the log writer.</summary>
		public ILogWriter LogWriter
		{
			get { return logWriter; }
			set { logWriter = value; }
		}

		/// <summary>Gets or sets the timeout of socket operations, in milliseconds.</summary>
		public int Timeout
		{
			get { return socket.Timeout; }
			set { socket.Timeout = value; }
		}

		/// <summary>Gets or sets the algorithms offered in key exchanges.</summary>
		public SshParameters Parameters
		{
			get { return parameters; }
			set { parameters = value ?? new SshParameters(); }
		}

		/// <summary>Gets or sets the session options.</summary>
		public SshOptions Options
		{
			get { return options; }
			set { options = value; }
		}

		/// <summary>Gets the state of the session.</summary>
		public SshState State
		{
			get { return state; }
		}

		/// <summary>Gets the server's identification string.</summary>
		public string ServerIdentification
		{
			get { return serverIdentification; }
		}

		/// <summary>Gets the negotiated algorithms.</summary>
		public SshCipher Cipher
		{
			get { return cipher; }
		}

		/// <summary>Gets the server's host key.</summary>
		public SshPublicKey ServerKey
		{
			get { return serverKey; }
		}

		/// <summary>Gets the fingerprint of the server's host key.</summary>
		public SshFingerprint Fingerprint
		{
			get { return serverKey == null ? null : serverKey.Fingerprint; }
		}

		/// <summary>Gets whether the user has been authenticated.</summary>
		public bool IsAuthenticated
		{
			get { return authenticated; }
		}

		/// <summary>Gets the name of the authenticated user.</summary>
		public string UserName
		{
			get { return userName; }
		}

		/// <summary>Gets the host name or address of the server (from the socket's remote end point).</summary>
		public string ServerName
		{
			get
			{
				System.Net.EndPoint ep = Socket == null ? null : Socket.RemoteEndPoint;
				if (ep is System.Net.DnsEndPoint) return ((System.Net.DnsEndPoint)ep).Host;
				if (ep is System.Net.IPEndPoint) return ((System.Net.IPEndPoint)ep).Address.ToString();
				return null;
			}
		}

		/// <summary>Gets the port of the server (from the socket's remote end point).</summary>
		public int ServerPort
		{
			get
			{
				System.Net.EndPoint ep = Socket == null ? null : Socket.RemoteEndPoint;
				if (ep is System.Net.DnsEndPoint) return ((System.Net.DnsEndPoint)ep).Port;
				if (ep is System.Net.IPEndPoint) return ((System.Net.IPEndPoint)ep).Port;
				return 0;
			}
		}

		protected bool HasFingerprintEventHandler
		{
			get { return FingerprintCheck != null; }
		}

		protected bool HasAuthenticationRequestEventHandler
		{
			get { return AuthenticationRequest != null; }
		}

		protected virtual void OnBannerReceived(SshMessageEventArgs e)
		{
			EventHandler<SshMessageEventArgs> handler = BannerReceived;
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnFingerprintCheck(SshFingerprintEventArgs e)
		{
			EventHandler<SshFingerprintEventArgs> handler = FingerprintCheck;
			if (handler != null)
				handler(this, e);
			else
				e.Accept = true;
		}

		protected virtual void OnAuthenticationRequest(SshAuthenticationRequestEventArgs e)
		{
			EventHandler<SshAuthenticationRequestEventArgs> handler = AuthenticationRequest;
			if (handler != null)
				handler(this, e);
			else
				e.Ignore();
		}

		internal void jqfij(LogLevel level, string message)
		{
			ILogWriter writer = logWriter;
			if (writer != null && level >= writer.Level)
				writer.Write(level, typeof(SshSession), GetHashCode(), "SSH", message);
		}

		internal void jtfjw(LogLevel level, string format, params object[] args)
		{
			ILogWriter writer = logWriter;
			if (writer != null && level >= writer.Level)
				jqfij(level, licmh.cubxy(format, args));
		}

		/// <summary>
		/// Exchanges versions with the server, then keys; the session is then ready for
		/// authentication.
		/// </summary>
		public void Negotiate()
		{
			if (state != SshState.None)
				throw new InvalidOperationException("The session has already been negotiated.");
			Run(delegate
			{
				state = SshState.Connecting;
				clientVersion = Encoding.ASCII.GetBytes(ClientVersion);
				bool waitForServer = (options & SshOptions.WaitForServerWelcomeMessage) != 0;
				if (waitForServer)
					serverIdentification = ReadVersion();
				SendRaw(Encoding.ASCII.GetBytes(ClientVersion + "\r\n"));
				if (!waitForServer)
					serverIdentification = ReadVersion();
				serverVersion = Encoding.ASCII.GetBytes(serverIdentification);
				jtfjw(LogLevel.Info, "Server: {0}", serverIdentification);
				state = SshState.KeyExchange;
				ExchangeKeys(null);
				state = SshState.Ready;
			});
		}

		/// <summary>
		/// Authenticates with the "none" method, which servers accept only for users without a
		/// password.
		/// </summary>
		public void Authenticate(string userName)
		{
			Run(delegate { AuthenticateCore(userName, "none"); });
		}

		/// <summary>
		/// Authenticates with a password (or, when the server offers only that, keyboard-interactive
		/// answering with the password).
		/// </summary>
		public void Authenticate(string userName, string password)
		{
			if (password == null)
				throw new ArgumentNullException("password");
			Run(delegate { AuthenticateCore(userName, "password", false, password); });
		}

		/// <summary>
		/// Authenticates with a private key (RFC 4252 §7).
		/// </summary>
		public void Authenticate(string userName, SshPrivateKey privateKey)
		{
			if (privateKey == null)
				throw new ArgumentNullException("privateKey");
			Authenticate(userName, null, privateKey);
		}

		/// <summary>
		/// Authenticates with the private key when one is given, then, if the server refuses it,
		/// with the password when one is given; with <see cref="SshOptions.TryPasswordFirst"/> the
		/// password goes first.
		/// </summary>
		public void Authenticate(string userName, string password, SshPrivateKey privateKey)
		{
			if (privateKey == null)
			{
				Authenticate(userName, password);
				return;
			}
			bool passwordFirst = password != null && (options & SshOptions.TryPasswordFirst) != 0;
			Run(delegate
			{
				try
				{
					if (passwordFirst)
						AuthenticateCore(userName, "password", false, password);
					else
						AuthenticatePublicKey(userName, privateKey);
				}
				catch (SshException ex)
				{
					if (password == null || ex.Status != SshExceptionStatus.OperationFailure)
						throw;
					if (passwordFirst)
						AuthenticatePublicKey(userName, privateKey);
					else
						AuthenticateCore(userName, "password", false, password);
				}
			});
		}

		/// <summary>
		/// Signs the session identifier and the request with the key and sends them; an RSA key
		/// signs with SHA-256 (rsa-sha2-256).
		/// </summary>
		private void AuthenticatePublicKey(string user, SshPrivateKey privateKey)
		{
			byte[] blob = privateKey.GetPublicKey();
			string algorithm = new mhwqh(blob, 0, blob.Length, EncodingTools.ASCII).hgkim();
			if (algorithm == "ssh-rsa")
				algorithm = "rsa-sha2-256";
			EnsureUserAuthService();
			// With EnsureKeyAcceptable the server is first asked whether it takes the key (PK_OK).
			if ((options & SshOptions.EnsureKeyAcceptable) != 0)
				AuthenticateCore(user, "publickey", false, algorithm, blob);
			var data = new idvtn(EncodingTools.UTF8);
			ojmox.vpbhw(data, sessionId, false);
			new UserAuthRequestMessage(user, "ssh-connection", "publickey", true, algorithm, blob).nqvsx(data);
			byte[] signature = privateKey.CreateSignature(data.ToArray(), algorithm);
			AuthenticateCore(user, "publickey", true, algorithm, blob, signature);
		}

		/// <summary>
		/// Authenticates with GSSAPI (RFC 4462 gssapi-with-mic) over the Kerberos 5 mechanism of the
		/// operating system, with the default credentials of the current Kerberos cache, for the
		/// service host/TargetName.
		/// </summary>
		public void Authenticate(SshGssApiCredentials credentials)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (credentials.TargetName == null)
				throw new InvalidOperationException(avnic.yrfpn);
			Run(delegate
			{
				using (gssapi = new NegotiateAuthentication(new NegotiateAuthenticationClientOptions { Package = "Kerberos", TargetName = "host/" + credentials.TargetName, RequiredProtectionLevel = ProtectionLevel.Sign, RequireMutualAuthentication = true }))
				{
					try
					{
						AuthenticateCore(credentials.UserName ?? Environment.UserName, "gssapi-with-mic", 1u, KerberosOid);
					}
					finally
					{
						gssapi = null;
					}
				}
			});
		}

		/// <summary>
		/// Takes the server's GSSAPI token (null for the first call) and sends the next token;
		/// once the context is complete it sends the MIC over the session identifier and the
		/// request (RFC 4462 §3.5).
		/// </summary>
		private void SendGssApiToken(string user, byte[] input)
		{
			NegotiateAuthenticationStatusCode status;
			byte[] token = gssapi.GetOutgoingBlob(input, out status);
			if (token != null && token.Length > 0)
				fgyyb(status <= NegotiateAuthenticationStatusCode.ContinueNeeded ? (ojmox)new njgwo(token) : new eispz(token), false);
			if (status == NegotiateAuthenticationStatusCode.ContinueNeeded)
				return;
			if (status != NegotiateAuthenticationStatusCode.Completed)
				throw new SshException(usjdr.AuthCancelledByUser, avnic.jcuvz + " (" + status + ")");
			var data = new idvtn(EncodingTools.UTF8);
			ojmox.vpbhw(data, sessionId, false);
			ojmox.syorb(data, new object[] { (byte)mjinc.UserAuthRequest, user, "ssh-connection", "gssapi-with-mic" });
			var mic = new System.Buffers.ArrayBufferWriter<byte>();
			gssapi.ComputeIntegrityCheck(data.ToArray(), mic);
			fgyyb(new wwksl(mic.WrittenSpan.ToArray()), false);
		}

		/// <summary>
		/// Opens a session channel.
		/// </summary>
		public SshChannel OpenSession()
		{
			return OpenChannel(SshChannelType.Session, DefaultWindowSize);
		}

		/// <summary>
		/// Opens a channel of the given type with a receive window of windowSize bytes.
		/// </summary>
		public SshChannel OpenChannel(SshChannelType type, int windowSize)
		{
			if (type != SshChannelType.Session)
				throw new NotSupportedException("Only session channels can be opened.");
			if (!authenticated)
				throw new InvalidOperationException("Not authenticated to the server.");
			SshChannel channel;
			lock (channels)
			{
				channel = new SshChannel(this, nextChannelId++, windowSize > 0 ? windowSize : DefaultWindowSize);
				channels.Add(channel.LocalId, channel);
			}
			Run(delegate
			{
				fgyyb(new ChannelOpenMessage("session", channel.LocalId, (uint)channel.WindowSize, MaxPacketSize), false);
				while (channel.State == SshChannelState.None)
					ProcessMessage();
			});
			if (channel.State != SshChannelState.Connected)
			{
				lock (channels)
					channels.Remove(channel.LocalId);
				throw new SshException(SshExceptionStatus.OperationFailure, channel.OpenFailure ?? "Channel open failed.");
			}
			return channel;
		}

		/// <summary>
		/// Sends an SSH_MSG_IGNORE message, so that an idle connection stays open.
		/// </summary>
		public void KeepAlive()
		{
			Run(delegate { fgyyb(uijgz.kvklj, false); });
		}

		/// <summary>
		/// Sends SSH_MSG_DISCONNECT and closes the socket.
		/// </summary>
		public void Disconnect()
		{
			if (state == SshState.Closed)
				return;
			try
			{
				if (state == SshState.Ready)
					fgyyb(new immmd((uint)usjdr.ByApplication, "Closed by user."), false);
			}
			catch (Exception ex)
			{
				jqfij(LogLevel.Debug, "Disconnect: " + ex.Message);
			}
			Close();
		}

		public void Dispose()
		{
			Close();
		}

		private void Close()
		{
			if (state == SshState.Closed)
				return;
			state = SshState.Closed;
			lock (channels)
			{
				foreach (SshChannel channel in channels.Values)
					channel.OnClosed();
				channels.Clear();
			}
			try
			{
				socket.Close();
			}
			catch (SocketException)
			{
			}
			sendState.nqvcx();
			receiveState.nqvcx();
		}

		/// <summary>
		/// Runs an operation and turns socket errors into SshExceptions; any error but a refused
		/// request closes the session.
		/// </summary>
		internal void Run(Action action)
		{
			if (state == SshState.Closed)
				throw new SshException(SshExceptionStatus.ConnectionClosed, "The connection has been closed.");
			try
			{
				action();
			}
			catch (SocketException ex)
			{
				Close();
				SshExceptionStatus status = ex.SocketErrorCode == SocketError.TimedOut ? SshExceptionStatus.Timeout : SshExceptionStatus.SocketError;
				throw new SshException(status, ex.Message, ex);
			}
			catch (SshException ex)
			{
				if (ex.Status != SshExceptionStatus.OperationFailure)
					Close();
				throw;
			}
			catch (System.Security.Cryptography.CryptographicException ex)
			{
				Close();
				throw new SshException(usjdr.KeyExchangeFailed, ex.Message, ex);
			}
		}

		private void SendRaw(byte[] data)
		{
			int offset = 0;
			while (offset < data.Length)
				offset += socket.Send(data, offset, data.Length - offset, SocketFlags.None);
		}

		private void ReadExactly(byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				int n = socket.Receive(buffer, offset, count, SocketFlags.None);
				if (n <= 0)
					throw new SshException(SshExceptionStatus.ConnectionClosed, "The server has closed the connection.");
				offset += n;
				count -= n;
			}
		}

		/// <summary>
		/// Reads lines until the server's identification string (RFC 4253 §4.2).
		/// </summary>
		private string ReadVersion()
		{
			byte[] one = new byte[1];
			for (int lines = 0; lines < 1024; lines++)
			{
				var line = new List<byte>();
				while (true)
				{
					ReadExactly(one, 0, 1);
					if (one[0] == '\n')
						break;
					if (line.Count > 8192)
						throw new SshException(usjdr.ProtocolError, "Server identification is too long.");
					line.Add(one[0]);
				}
				string text = Encoding.ASCII.GetString(line.ToArray()).TrimEnd('\r');
				if (!text.StartsWith("SSH-", StringComparison.Ordinal))
					continue;
				if (!text.StartsWith("SSH-2.0-", StringComparison.Ordinal) && !text.StartsWith("SSH-1.99-", StringComparison.Ordinal))
					throw new SshException(usjdr.ProtocolVersionNotSupported, "Unsupported server protocol version: " + text);
				return text;
			}
			throw new SshException(usjdr.ProtocolError, "The server did not send its identification.");
		}

		/// <summary>
		/// Sends a message.
		/// </summary>
		internal void fgyyb(ojmox message, bool keyExchange)
		{
			var writer = new idvtn(EncodingTools.UTF8);
			message.nqvsx(writer);
			SendPayload(writer.GetBuffer(), (int)writer.Length);
		}

		private void SendPayload(byte[] payload, int length)
		{
			lock (sendLock)
			{
				byte[] packet = new byte[length + 512];
				int count = sendState.asvwi(payload, length, packet);
				SendRaw(count == packet.Length ? packet : kifgr.hfywh(packet, 0, count));
			}
		}

		private byte[] ReceivePacket()
		{
			lock (receiveLock)
			{
				cdheo current = receiveState;
				int first = current.xtjxg;
				ReadExactly(receiveBuffer, 0, first);
				int total = current.yqeje(receiveBuffer, 0, first);
				if (total > receiveBuffer.Length)
				{
					byte[] larger = new byte[total];
					Buffer.BlockCopy(receiveBuffer, 0, larger, 0, first);
					receiveBuffer = larger;
				}
				ReadExactly(receiveBuffer, first, total - first);
				current.qsfvu(receiveBuffer, 0, total);
				byte[] payload;
				int length = current.ailmj(new ArraySegment<byte>(receiveBuffer, 0, total), out payload);
				if (length == 0)
					throw new SshException(usjdr.ProtocolError, "Empty packet.");
				return kifgr.hfywh(payload, 0, length);
			}
		}

		/// <summary>
		/// Receives the next message that is not a transport-layer one: disconnect, ignore, debug,
		/// unimplemented, extension info, a rekeying KEXINIT and global requests are handled here.
		/// </summary>
		private byte[] ReceiveMessage()
		{
			while (true)
			{
				byte[] message = ReceivePacket();
				switch ((mjinc)message[0])
				{
					case mjinc.Disconnect:
						var disconnect = new immmd(message, 0, message.Length, EncodingTools.UTF8);
						throw new SshException(disconnect.acoap, disconnect.ncbvl, null, true);
					case mjinc.Ignore:
					case mjinc.ExtensionInfo:
						continue;
					case mjinc.Debug:
						jqfij(LogLevel.Debug, "Server: " + new jdtns(message, 0, message.Length, EncodingTools.UTF8).ssnjx);
						continue;
					case mjinc.Unimplemented:
						jqfij(LogLevel.Info, "The server did not understand a message.");
						continue;
					case mjinc.KexInit:
						if (state != SshState.Ready)
							return message;
						ExchangeKeys(message);
						continue;
					case mjinc.GlobalRequest:
						var reader = new mhwqh(message, 1, message.Length - 1, EncodingTools.ASCII);
						reader.hgkim();
						if (reader.gfqtc())
							fgyyb(new teucx(), false);
						continue;
					default:
						return message;
				}
			}
		}

		/// <summary>
		/// Receives the next message of the given range.
		/// </summary>
		internal byte[] offsj(jlcog range)
		{
			byte[] message = ReceiveMessage();
			int type = message[0];
			bool expected;
			switch (range)
			{
				case jlcog.pburq: expected = type >= 30 && type <= 49; break;
				case jlcog.UserAuthentication: expected = type >= 50 && type <= 79; break;
				default: expected = type >= 80 && type <= 127; break;
			}
			if (!expected)
				throw new SshException(usjdr.ProtocolError, licmh.cubxy("Unexpected packet {0}.", type));
			return message;
		}

		/// <summary>
		/// Runs a key exchange (RFC 4253 §7): the first one, or a rekeying the server started with
		/// serverKexInit.
		/// </summary>
		private void ExchangeKeys(byte[] serverKexInit)
		{
			lock (sendLock)
			{
				var clientInit = new tfhub(parameters, serverIdentification);
				var writer = new idvtn(EncodingTools.ASCII);
				clientInit.nqvsx(writer);
				byte[] clientKexInit = writer.ToArray();
				SendPayload(clientKexInit, clientKexInit.Length);
				if (serverKexInit == null)
				{
					serverKexInit = ReceiveMessage();
					if (serverKexInit[0] != (byte)mjinc.KexInit)
						throw new SshException(usjdr.ProtocolError, licmh.cubxy("Unexpected packet {0}.", serverKexInit[0]));
				}
				var serverInit = new tfhub(serverKexInit, 0, serverKexInit.Length, EncodingTools.ASCII);

				SshKeyExchangeAlgorithm keyExchangeAlgorithm;
				SshHostKeyAlgorithm hostKeyAlgorithm;
				string keyExchangeName, hostKeyName;
				KeyExchange keyExchange = clientInit.nwagp(serverInit, out keyExchangeAlgorithm, out keyExchangeName, out hostKeyAlgorithm, out hostKeyName);
				if (keyExchange == null)
					throw new SshException(usjdr.KeyExchangeFailed, "No common key exchange or host key algorithm.");
				lnfvv encryptor = clientInit.mqlzi(serverInit);
				lnfvv decryptor = clientInit.rsvsv(serverInit);
				dvseh encryptorMac = clientInit.kgnyj(serverInit);
				dvseh decryptorMac = clientInit.jhmik(serverInit);
				if (encryptor == null || decryptor == null)
					throw new SshException(usjdr.KeyExchangeFailed, "No common encryption algorithm.");
				if ((!encryptor.IsAead && encryptorMac == null) || (!decryptor.IsAead && decryptorMac == null))
					throw new SshException(usjdr.KeyExchangeFailed, "No common MAC algorithm.");
				jtfjw(LogLevel.Debug, "Key exchange {0}, host key {1}, ciphers {2}/{3}.", keyExchangeName, hostKeyName, encryptor.myoiu, decryptor.myoiu);
				// A guessed key exchange packet that follows a wrong guess is dropped (RFC 4253 §7).
				if (serverInit.aecix && !serverInit.ovdjh(clientInit))
					ReceivePacket();

				SecretHasher secret;
				byte[] exchangeHash;
				SshPublicKey hostKey;
				keyExchange.Negotiate(this, clientVersion, serverVersion, clientKexInit, serverKexInit, out secret, out exchangeHash, out hostKey);
				if (serverKey == null)
				{
					var e = new SshFingerprintEventArgs(hostKey);
					OnFingerprintCheck(e);
					if (!e.Accept)
						throw new SshException(usjdr.ggrrk, "The server's host key was not accepted.");
					serverKey = hostKey;
				}
				else if (!kifgr.aucbp(serverKey.GetPublicKey(), hostKey.GetPublicKey()))
				{
					throw new SshException(usjdr.ggrrk, "The server's host key changed.");
				}
				if (sessionId == null)
					sessionId = exchangeHash;

				fgyyb(new fadgp(), true);
				SessionKeyGenerator keys = secret.CreateKeyGenerator(exchangeHash, sessionId);
				cdheo previous = sendState;
				sendState = encryptor.CreateState(previous, keys.DeriveKey('C', encryptor.KeyLength), keys.DeriveKey('A', encryptor.IvLength),
					encryptorMac, encryptor.IsAead ? null : keys.DeriveKey('E', encryptorMac.KeyLength));
				previous.nqvcx();

				byte[] newKeys = ReceivePacket();
				new fadgp(newKeys, 0, newKeys.Length, EncodingTools.ASCII);
				previous = receiveState;
				receiveState = decryptor.CreateState(previous, keys.DeriveKey('D', decryptor.KeyLength), keys.DeriveKey('B', decryptor.IvLength),
					decryptorMac, decryptor.IsAead ? null : keys.DeriveKey('F', decryptorMac.KeyLength));
				previous.nqvcx();
				secret.Release();

				cipher = new SshCipher(keyExchangeName, hostKeyName, encryptor.myoiu, decryptor.myoiu,
					encryptor.IsAead ? null : encryptorMac.Name, decryptor.IsAead ? null : decryptorMac.Name);
				jqfij(LogLevel.Info, "Cipher info: " + cipher);
			}
		}

		private void EnsureUserAuthService()
		{
			if (state != SshState.Ready)
				throw new InvalidOperationException("Not connected to the server.");
			if (serviceAccepted)
				return;
			fgyyb(new escsy("ssh-userauth"), false);
			byte[] reply = ReceiveMessage();
			new nyypm(reply, 0, reply.Length, EncodingTools.ASCII);
			serviceAccepted = true;
		}

		/// <summary>
		/// Sends a USERAUTH_REQUEST and reads the answer (RFC 4252 §5): success, failure, banners,
		/// and for password the keyboard-interactive fallback.
		/// </summary>
		private void AuthenticateCore(string user, string method, params object[] fields)
		{
			if (authenticated)
				throw new InvalidOperationException("Already authenticated to the server.");
			EnsureUserAuthService();
			fgyyb(new UserAuthRequestMessage(user, "ssh-connection", method, fields), false);
			while (true)
			{
				byte[] reply = offsj(jlcog.UserAuthentication);
				switch ((mjinc)reply[0])
				{
					case mjinc.UserAuthSuccess:
						authenticated = true;
						userName = user;
						jtfjw(LogLevel.Info, "Authentication successful ({0}).", method);
						return;
					case mjinc.UserAuthBanner:
						OnBannerReceived(new SshMessageEventArgs(new vchyn(reply, 0, reply.Length, EncodingTools.UTF8).puuls));
						continue;
					case mjinc.UserAuthFailure:
						var failure = new dlrqu(reply, 0, reply.Length, EncodingTools.ASCII);
						if (method == "password" && Array.IndexOf(failure.ltpbi, "password") < 0 && Array.IndexOf(failure.ltpbi, "keyboard-interactive") >= 0)
						{
							method = "keyboard-interactive";
							fgyyb(new UserAuthRequestMessage(user, "ssh-connection", method, "", ""), false);
							continue;
						}
						throw new SshException(usjdr.AuthCancelledByUser, licmh.cubxy("Authentication failed ({0}); the server allows: {1}.", method, string.Join(",", failure.ltpbi)));
					case mjinc.UserAuthInfoRequest:
						if (method == "publickey")
							return;
						if (method == "gssapi-with-mic")
						{
							if (new fapab(reply, 0, reply.Length, EncodingTools.ASCII).lfjlj.Value != "1.2.840.113554.1.2.2")
								throw new SshException(usjdr.ProtocolError, avnic.mcvsy);
							SendGssApiToken(user, null);
							continue;
						}
						if (method == "keyboard-interactive")
						{
							AnswerInfoRequest(reply, (string)fields[1]);
							continue;
						}
						if (method == "password")
							throw new SshException(SshExceptionStatus.PasswordChangeRequired, "The server requires a password change.");
						break;
					case mjinc.UserAuthGssapiToken:
						if (method != "gssapi-with-mic")
							break;
						SendGssApiToken(user, new njgwo(reply, 0, reply.Length, EncodingTools.ASCII).nlatn);
						continue;
					case mjinc.UserAuthGssapiError:
						jqfij(LogLevel.Info, "Server: " + new ahxpm(reply, 0, reply.Length, EncodingTools.UTF8).walmk);
						continue;
					case mjinc.UserAuthGssapiErrorToken:
						jtfjw(LogLevel.Info, "Server: GSSAPI error token ({0} bytes).", new eispz(reply, 0, reply.Length).zphqz.Length);
						continue;
				}
				throw new SshException(usjdr.ProtocolError, licmh.cubxy("Unexpected packet {0}.", reply[0]));
			}
		}

		/// <summary>
		/// Answers keyboard-interactive prompts (RFC 4256): through the AuthenticationRequest
		/// event, or, when nobody handles it, with the password for each hidden prompt.
		/// </summary>
		private void AnswerInfoRequest(byte[] request, string password)
		{
			var info = new xhfuv(request, 0, request.Length, EncodingTools.UTF8);
			var e = new SshAuthenticationRequestEventArgs(info.uqhod, info.bwoou, info.wrhsj, info.vmnkz);
			OnAuthenticationRequest(e);
			if (e.Cancel)
				throw new SshException(usjdr.AuthCancelledByUser, "Authentication was cancelled.");
			string[] responses = new string[info.wrhsj.Length];
			for (int i = 0; i < responses.Length; i++)
				responses[i] = e.IsIgnored ? (info.vmnkz[i] ? "" : password) : e.Items[i].Response ?? "";
			fgyyb(new anqxm(responses), false);
		}

		/// <summary>
		/// Reads one connection-protocol message and hands it to its channel (RFC 4254).
		/// </summary>
		internal void ProcessMessage()
		{
			byte[] message = offsj(jlcog.Connection);
			var reader = new mhwqh(message, 1, message.Length - 1, EncodingTools.UTF8);
			SshChannel channel;
			lock (channels)
			{
				if (!channels.TryGetValue(reader.zoxhg(), out channel))
					throw new SshException(usjdr.ProtocolError, licmh.cubxy("Unexpected packet {0}.", message[0]));
			}
			switch ((mjinc)message[0])
			{
				case mjinc.ChannelOpenConfirmation:
					var confirmation = new wizbb(message, 0, message.Length, EncodingTools.UTF8);
					channel.OnOpened(confirmation.gzrnv, confirmation.nbyak, confirmation.bafdc);
					break;
				case mjinc.ChannelOpenFailure:
					channel.OnOpenFailed(new spalh(message, 0, message.Length, EncodingTools.UTF8).pabte);
					break;
				case mjinc.ChannelWindowAdjust:
					channel.OnWindowAdjust(new aaecq(message, 0, message.Length, EncodingTools.UTF8).rojzc);
					break;
				case mjinc.ChannelData:
					channel.OnData(reader.qgiif());
					break;
				case mjinc.ChannelExtendedData:
					reader.zoxhg();
					channel.OnExtendedData(reader.qgiif());
					break;
				case mjinc.ChannelEof:
					channel.OnEof();
					break;
				case mjinc.ChannelClose:
					channel.OnClose();
					lock (channels)
						channels.Remove(channel.LocalId);
					break;
				case mjinc.ChannelRequest:
					string type = reader.hgkim();
					bool wantReply = reader.gfqtc();
					if (wantReply)
						fgyyb(new nbaot(mjinc.ChannelFailure, channel.RemoteId), false);
					break;
				case mjinc.ChannelSuccess:
					channel.OnRequestResult(true);
					break;
				case mjinc.ChannelFailure:
					channel.OnRequestResult(false);
					break;
				default:
					throw new SshException(usjdr.ProtocolError, licmh.cubxy("Unexpected packet {0}.", message[0]));
			}
		}
	}
}
