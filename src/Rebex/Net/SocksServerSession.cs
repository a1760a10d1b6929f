/*
 * Runs one SOCKS5 client session from greeting to teardown. ProtocolDataLoop drives it:
 * ReadAndSelectMethod picks an authentication method, and HandleLogin checks credentials when that
 * method is UsernamePassword. ReadRequest then parses the command and endpoint, and HandleConnect
 * or HandleBind obtains a host channel from the configured callbacks. After that,
 * TryRelayConcurrent pumps bytes both ways. One MarshalReader over a growing buffer is passed to
 * every parsing step in order. DisposeChannels cancels the shared token source and releases the
 * client channel, socket and host channel, each at most once.
 */
using System;
using System.Buffers;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using draralor;
using AddressType = draralor.SocksAddressType;
using ByteOrder = draralor.kifgr;
using IChannel = draralor.eroju;
using IOutputChannel = draralor.eoyir;
using Logger = draralor.vujbm;
using NetworkChannel = draralor.nypdx;
using TaskUtil = draralor.hympc;

namespace Rebex.Net
{
	/// <summary>
	/// Represents one client session in <see cref="SocksServer"/>.  
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	/// <remarks>
	/// <note type="inherit">This type is not thread-safe.</note>
	/// </remarks>
	internal class SocksServerSession
		: IDisposable
	{
		/// <summary>
		/// Keeps the raw socket as well as the wrapping channel, so DisposeChannels can dispose it
		/// and the Connect/Bind messages can show its remote and local endpoints.
		/// </summary>
		public SocksServerSession(Socket socket, SocksServer server)
			: this(new NetworkChannel(socket), server)
		{
			if (socket == null)
				throw new ArgumentNullException();
			this.socket = socket;
		}

		public SocksServerSession(IChannel clientChannel, SocksServer server)
		{
			if (clientChannel == null)
				throw new ArgumentNullException("clientChannel");
			if (server == null)
				throw new ArgumentNullException("server");

			this.clientChannel = clientChannel;
			// The token from this source goes only to the bind validator, and DisposeChannels
			// cancels it.
			this.cancellationTokenSource = new CancellationTokenSource();

			this.configuration = server.Configuration;
			this.parent = server;
			// The static counter is shared by all sessions, so ids are unique per process; the
			// first session gets 1.
			this.SessionId = Interlocked.Increment(ref lastId);
			this.logger = new xzccw(typeof(SocksServerSession), this.SessionId, server.Configuration.Logger);

			this.logger.zrwmq(LogLevel.Info, "SocksServer", "Creating SOCKS5 session #{0} (server #{1}).", new object[] { this.SessionId, this.parent.Id });
		}

		public void Dispose()
		{
			// Repeating this after HandleConnect or HandleBind has already disposed the channels
			// does nothing more, because DisposeHelper nulls each field as it disposes it.
			DisposeChannels();
			this.logger.zrwmq(LogLevel.Info, "SocksServer", "SOCKS5 session #{0} ended.", new object[] { this.SessionId });
		}

		/// <summary>
		/// Negotiates the session with the client and proxies the data.
		/// </summary>
		public async Task ProtocolDataLoop()
		{
			// The buffer starts at 1024 bytes, and this single reader is used for the greeting,
			// login and request in sequence.
			GrowingBuffer<byte> buffer = new GrowingBuffer<byte>(1024);
			MarshalReader r = new MarshalReader(buffer, this.clientChannel);

			//retrieve method
			AuthMethod authType = await ReadAndSelectMethod(r, this.clientChannel).ConfigureAwait(false);

			// Only None and UsernamePassword go on; for NoAcceptable the refusal has already been
			// sent, and the method just returns.
			switch (authType)
			{
				case AuthMethod.UsernamePassword:
					// This callback is non-null here, because ReadAndSelectMethod picks
					// UsernamePassword only when it is configured.
					bool isAuthenticated = await HandleLogin(r, this.clientChannel, this.configuration.UserCredentialsValidationCallback).ConfigureAwait(false);
					if (!isAuthenticated)
						return;
					break;

				case AuthMethod.None:
					break;

				default:
					return;
			}

			SocksRequest request = await ReadRequest(r).ConfigureAwait(false);
			// A null request means the address type was unsupported and its reply has already been
			// sent.
			if (request == null)
				return;

			switch (request.Command)
			{
				case CommandType.Connect:
					await HandleConnect(request.EndPoint).ConfigureAwait(false);
					break;

				case CommandType.Bind:
					// A disabled BIND takes the same path as an unknown command code and gets
					// CommandNotSupported.
					if (!this.configuration.BindEnabled)
						goto default;

					await HandleBind(request.EndPoint).ConfigureAwait(false);
					break;

				default:
					await SendReply(ReplyType.CommandNotSupported, null).ConfigureAwait(false);
					break;
			}
		}

		/// <summary>
		/// Relays data between the client and the host in both directions.
		/// </summary>
		private Task TryRelayConcurrent(IChannel host)
		{
			// Both directions run at once, and the returned task completes only when both have
			// reached end of stream.
			Task[] tasks = new Task[2];
			tasks[0] = TryRelay(this.clientChannel, host, BufferSize, true);
			tasks[1] = TryRelay(host, this.clientChannel, BufferSize, false);
			return TaskUtil.WhenAll(tasks);
		}

		private async Task TryRelay(IChannel from, IChannel to, int bufferSize, bool allowWrite)
		{
			// Each direction rents its own pooled segment of bufferSize bytes; the using block
			// returns it once copying stops.
			using (jlbfq<ArraySegment<byte>> buffer = asurg<byte>.otxvx.RentSegment(bufferSize))
			{
				ArraySegment<byte> segment = buffer.Value;
				while (true)
				{
					// A read of zero bytes means the source has ended, so copying stops and the
					// destination is flushed.
					int bytesRead = await from.cfpiw(segment).ConfigureAwait(false);
					if (bytesRead == 0)
						break;

					await to.WriteAllAsync(new dzieq<byte>(segment.Array, 0, bytesRead)).ConfigureAwait(false);
				}
			}
			await to.FlushAsync().ConfigureAwait(false);
		}

		#region Private members

		/// <summary>
		/// Each relay direction rents this many bytes, so an active session holds two such buffers.
		/// </summary>
		private const int BufferSize = 65536;
		private const byte SocksVersion = 5;
		private const byte LoginVersion = 1;

		private const string InvalidSocksVersion = "Expected SOCKS protocol version.";

		private static int lastId;

		private readonly CancellationTokenSource cancellationTokenSource;

		private IChannel clientChannel;
		private Socket socket;

		/// <summary>
		/// Stays null until CONNECT or BIND yields a host connection; DisposeHelper handles the
		/// null case.
		/// </summary>
		private IChannel hostChannel;

		private readonly SocksServerConfiguration configuration;

		private readonly SocksServer parent;

		private readonly Logger logger;

		private int id;
		internal int SessionId
		{
			get { return this.id; }
			private set { this.id = value; }
		}

		private EndPoint targetEndPoint;
		/// <summary>
		/// Endpoint requested by the client. Available after CONNECT command that resulted in success.
		/// </summary>
		public EndPoint TargetEndPoint
		{
			get { return this.targetEndPoint; }
			private set { this.targetEndPoint = value; }
		}
		private EndPoint proxyEndPoint;
		/// <summary>
		/// Local endpoint of the connection to the target. Available after CONNECT command that resulted in success.
		/// </summary>
		public EndPoint ProxyEndPoint
		{
			get { return this.proxyEndPoint; }
			private set { this.proxyEndPoint = value; }
		}

		/// <summary>
		/// Parsed SOCKS request.
		/// </summary>
		private class SocksRequest
		{
			public CommandType Command;
			public EndPoint EndPoint;
		}

		#region IChannel helper methods

		/// <summary>
		/// Reads the SOCKS request and the binary representation of endpoint from the client.
		/// </summary>
		private async Task<SocksRequest> ReadRequest(MarshalReader r)
		{
			// Four fixed bytes: version, which must be 5, command, a reserved zero byte and
			// address type.
			await r.EnsureAsync(4).ConfigureAwait(false);
			r.Expect(SocksVersion, InvalidSocksVersion);
			CommandType cmd = r.ReadEnum<CommandType>();
			r.Expect(0, null); // reserved
			AddressType atyp = r.ReadEnum<AddressType>();

			EndPoint address;
			switch (atyp)
			{
				case AddressType.IPv4:
					// Four address bytes followed by a two-byte port.
					await r.EnsureAsync(6).ConfigureAwait(false);
					byte[] ipv4 = r.ReadBytes(4);
					ushort ipv4Port = r.ReadUInt16();
					address = new IPEndPoint(new IPAddress(ipv4), ipv4Port);
					break;
				case AddressType.IPv6:
					// Sixteen address bytes followed by a two-byte port.
					await r.EnsureAsync(18).ConfigureAwait(false);
					byte[] ipv6 = r.ReadBytes(16);
					ushort ipv6Port = r.ReadUInt16();
					address = new IPEndPoint(new IPAddress(ipv6), ipv6Port);
					break;
				case AddressType.DomainName:
					// The domain form is a length byte, then the name, then two port bytes; an
					// 11-character name makes this EnsureAsync(13).
					byte len = await r.ReadByteAsync().ConfigureAwait(false);
					await r.EnsureAsync(len + 2).ConfigureAwait(false);
					// read variable host here
					string host = r.ReadValue(len, array => Encoding.ASCII.GetString(array.Array, array.Offset, len));
					//read port here
					ushort portDomainName = r.ReadUInt16();
					// The name stays unresolved and goes to the factory or validator as is; a zero
					// length gives an empty host, which makes the DnsEndPoint constructor throw
					// ArgumentException.
					address = new DnsEndPoint(host, portDomainName);
					break;
				default:
					// A null endpoint makes the reply carry the IPv4 any address and port 0.
					await SendReply(ReplyType.AddressTypeNotSupported, null).ConfigureAwait(false);
					return null;
			}

			SocksRequest request = new SocksRequest();
			request.Command = cmd;
			request.EndPoint = address;
			return request;
		}

		/// <summary>
		/// Handles SOCKS BIND session.  It uses <see cref="SocksServerConfiguration.BindConnectionValidator"/>.
		/// </summary>
		/// <param name="dest">Requested endpoint.</param>
		private async Task HandleBind(EndPoint dest)
		{
			// Both a missing validator and a validator returning null lead to GeneralFailure.
			BindOperation bind = null;
			BindValidator validator = this.configuration.BindConnectionValidator;
			if (validator != null)
				bind = validator(dest, this.cancellationTokenSource.Token);

			if (bind == null)
			{
				await SendReply(ReplyType.GeneralFailure, null).ConfigureAwait(false);
				return;
			}

			// The first success reply carries the listening endpoint; the second, after a peer
			// connects, carries that peer's remote endpoint.
			EndPoint ep = await bind.ListenEndPoint.ConfigureAwait(false);
			await SendReply(ReplyType.Succeeded, ep).ConfigureAwait(false);

			this.logger.zrwmq(LogLevel.Info, "SocksServer", "SOCKS5 Bind on session #{0}: (client) {1} <==> {2} (proxy) {3} <==> (waiting for connection).", new object[]
			{
				this.SessionId,
				this.socket != null ? (object)this.socket.RemoteEndPoint : "-",
				this.socket != null ? (object)this.socket.LocalEndPoint : "-",
				ep
			});

			HostConnection result = await bind.Connection.ConfigureAwait(false);

			// The channel is stored before relaying, so DisposeChannels releases it even if the
			// relay fails.
			this.hostChannel = result.Channel;
			await SendReply(ReplyType.Succeeded, result.RemoteEndPoint).ConfigureAwait(false);
			await TryRelayConcurrent(result.Channel).ConfigureAwait(false);

			// Runs only after both relay directions have finished.
			DisposeChannels();
		}

		/// <summary>
		/// Handles SOCKS client session.
		/// </summary>
		/// <param name="dest">Requested endpoint.</param>
		private async Task HandleConnect(EndPoint dest)
		{
			ConnectionFactory createConnection = this.configuration.CreateConnection;
			HostConnection result = null;

			// Create connection to target host
			if (createConnection != null)
				result = await createConnection(dest).ConfigureAwait(false);

			// Both a missing factory and a null connection lead to GeneralFailure.
			if (result == null)
			{
				await SendReply(ReplyType.GeneralFailure, null).ConfigureAwait(false);
				return;
			}

			// These properties are set only on success, before the reply is sent.
			this.TargetEndPoint = dest;
			this.ProxyEndPoint = result.LocalEndPoint;
			this.hostChannel = result.Channel;

			// The reply carries the local endpoint of the outgoing connection; a null one is sent
			// as the IPv4 any address with port 0.
			await SendReply(ReplyType.Succeeded, result.LocalEndPoint).ConfigureAwait(false);

			this.logger.zrwmq(LogLevel.Info, "SocksServer", "SOCKS5 Connect on session #{0}: (client) {1} <==> {2} (proxy) {3} <==> {4} (target).", new object[]
			{
				this.SessionId,
				this.socket != null ? (object)this.socket.RemoteEndPoint : "-",
				this.socket != null ? (object)this.socket.LocalEndPoint : "-",
				result.LocalEndPoint != null ? (object)result.LocalEndPoint : "-",
				dest
			});

			await TryRelayConcurrent(result.Channel).ConfigureAwait(false);

			DisposeChannels();
		}

		/// <summary>
		/// Identifies the client and negotiates the authentication method.
		/// </summary>
		/// <returns>Authentication type client was allowed to use.</returns>
		private async Task<AuthMethod> ReadAndSelectMethod(MarshalReader r, IOutputChannel channel)
		{
			// Two bytes: version, then the method count, which must not be zero.
			await r.EnsureAsync(2).ConfigureAwait(false);
			r.Expect(SocksVersion, InvalidSocksVersion);
			byte nmethods = r.ReadByte(value => value != 0, "At least one SOCKS5 method is expected.");
			await r.EnsureAsync(nmethods).ConfigureAwait(false);

			// find out the method that is supported by both server and client
			AuthMethod answerM = AuthMethod.NoAcceptable;
			// The first offered method that matches the server's mode wins. Without a credentials
			// callback only None matches, and with one only UsernamePassword matches. For example,
			// a client offering UsernamePassword then None to a server without a callback gets
			// None.
			foreach (byte value in r.Buffer.Head(nmethods))
			{
				AuthMethod method = (AuthMethod)value;
				if ((this.configuration.UserCredentialsValidationCallback == null && method == AuthMethod.None)
					|| (this.configuration.UserCredentialsValidationCallback != null && method == AuthMethod.UsernamePassword))
				{
					answerM = method;
					break;
				}
			}
			// All offered method bytes are consumed whether or not one matched, which leaves the
			// reader at the start of the next message.
			r.Buffer.Consume(nmethods);

			// The client receives the version and the chosen method, which is NoAcceptable when
			// nothing matched.
			await SendReply(channel, SocksVersion, (byte)answerM).ConfigureAwait(false);
			return answerM;
		}

		/// <summary>
		/// Handles user logging in.
		/// </summary>
		private async Task<bool> HandleLogin(MarshalReader r, IOutputChannel channel, CredentialsValidator validator)
		{
			// Sub-negotiation version byte, then the username length.
			await r.EnsureAsync(2).ConfigureAwait(false);
			r.Expect(LoginVersion, null);
			byte ulen = r.ReadByte();
			// The username plus the password-length byte after it.
			await r.EnsureAsync(ulen + 1).ConfigureAwait(false);
			string username = r.ReadValue(ulen, input => Encoding.ASCII.GetString(input.Array, input.Offset, ulen));
			byte plen = r.ReadByte();
			// The async read is used because the password bytes have not been ensured yet.
			string password = await r.ReadValueAsync(plen, input => Encoding.ASCII.GetString(input.Array, input.Offset, plen)).ConfigureAwait(false);

			bool isAuthenticated = await validator(username, password).ConfigureAwait(false);
			// The Succeeded and GeneralFailure codes are reused as the status byte of the login
			// reply.
			ReplyType replyCode = isAuthenticated ? ReplyType.Succeeded : ReplyType.GeneralFailure;

			await SendReply(channel, LoginVersion, (byte)replyCode).ConfigureAwait(false);

			return isAuthenticated;
		}
		#endregion

		#region Sockets helper functions

		private void DisposeHelper<T>(ref T target, string logName)
			where T : class
		{
			// Swapping in null before disposing means repeated or racing calls dispose each object
			// at most once; a non-disposable value is just cleared.
			IDisposable d = Interlocked.Exchange(ref target, null) as IDisposable;
			if (d != null)
			{
				// Dispose errors are caught, so the remaining channels in DisposeChannels are
				// still released.
				try
				{
					d.Dispose();
				}
				catch (Exception ex)
				{
					this.logger.zrwmq(LogLevel.Error, "SocksServer", "Unexpected error while disposing {0}: {1}", new object[] { logName, ex });
				}
			}
		}

		/// <summary>
		/// Disposes all channels.
		/// </summary>
		public void DisposeChannels()
		{
			CancellationTokenSource tokenSource = this.cancellationTokenSource;
			// Cancels first, so a bind validator watching the token is signalled before the
			// channels close.
			tokenSource.Cancel();

			this.DisposeHelper(ref this.clientChannel, "client channel");
			this.DisposeHelper(ref this.socket, "client socket");

			// hostChannel may have not been created yet
			this.DisposeHelper(ref this.hostChannel, "host channel");
		}

		#endregion

		#region SOCKS messages

		/// <summary>
		/// Converts endpoint to representation useful in SOCKS communication.
		/// </summary>
		private static byte[] ConvertAddressToBinary(EndPoint destination, out AddressType type, out ushort port)
		{
			switch (destination)
			{
				case null:

					// A missing endpoint is encoded as IPv4 any, port 0.
					type = AddressType.IPv4;
					port = 0;
					return IPAddress.Any.GetAddressBytes();

				case IPEndPoint ip:

					byte[] result = ip.Address.GetAddressBytes();
					// A four-byte address is IPv4, and any other length is treated as IPv6.
					type = result.Length == 4 ? AddressType.IPv4 : AddressType.IPv6;
					port = (ushort)ip.Port;
					return result;

				case DnsEndPoint dns:

					// The name is length-prefixed; for example, "host" becomes 4 followed by its
					// four ASCII bytes.
					byte[] buffer = new byte[1 + dns.Host.Length];
					buffer[0] = (byte)dns.Host.Length;
					Encoding.ASCII.GetBytes(dns.Host, 0, dns.Host.Length, buffer, 1);
					type = AddressType.DomainName;
					port = (ushort)dns.Port;
					return buffer;

				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Sends SOCKS reply to client.
		/// </summary>
		/// <param name="reply">Reply code.</param>
		/// <param name="destination">Endpoint to include in the reply.</param>
		private async Task SendReply(ReplyType reply, EndPoint destination)
		{
			byte[] temp = ConvertAddressToBinary(destination, out AddressType addressType, out ushort port);

			// Four header bytes, the address bytes and two port bytes; an IPv4 reply is 10 bytes.
			int size = 6 + temp.Length;
			// The rented array may be larger than requested, so only the first size bytes are
			// written and sent.
			byte[] buffer = ArrayPool<byte>.Shared.Rent(size);
			try
			{
				buffer[0] = SocksVersion;
				buffer[1] = (byte)reply;
				buffer[2] = 0;
				buffer[3] = (byte)addressType;

				Array.Copy(temp, 0, buffer, 4, temp.Length);
				// The port is written big-endian right after the address.
				ByteOrder.WriteUInt16BigEndian(buffer, 4 + temp.Length, port);

				await this.clientChannel.WriteAllAsync(new dzieq<byte>(buffer, 0, size)).ConfigureAwait(false);
			}
			finally
			{
				ArrayPool<byte>.Shared.Return(buffer);
			}
		}

		/// <summary>
		/// Sends two bytes to client.
		/// </summary>
		private static async Task SendReply(IOutputChannel channel, byte initial, byte final)
		{
			// Only two bytes of the possibly larger rented array are sent, and the array is
			// returned even if the write fails.
			byte[] buffer = ArrayPool<byte>.Shared.Rent(2);
			buffer[0] = initial;
			buffer[1] = final;
			try
			{
				await channel.WriteAllAsync(new dzieq<byte>(buffer, 0, 2)).ConfigureAwait(false);
			}
			finally
			{
				ArrayPool<byte>.Shared.Return(buffer);
			}
		}

		#endregion
		#endregion
	}
}
