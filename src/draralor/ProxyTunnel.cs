using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using NtlmAuth;
using Rebex;
using Rebex.Net;

namespace draralor
{
	/// <summary>
	/// Reaches the target through a SOCKS4, SOCKS4a, SOCKS5 or HTTP CONNECT proxy: connects to the proxy and
	/// makes the proxy's handshake. SOCKS proxies can also listen for one incoming connection (BIND).
	/// </summary>
	internal class ProxyTunnel : eufnu
	{
		private const byte Connect = 1;
		private const byte Bind = 2;

		private readonly Proxy proxy;

		public ProxyTunnel(Proxy proxy)
		{
			this.proxy = proxy;
		}

		public override EndPoint lkzsw(EndPoint remoteEP)
		{
			Open();
			Request(Connect, remoteEP);
			return remoteEP;
		}

		public override EndPoint mvwxy(ProxySocket socket)
		{
			if (proxy.ProxyType == ProxyType.HttpConnect)
				throw new NotSupportedException(SocketMessages.NotSupportedByHttpProxy);
			Open();
			IPEndPoint bound = (IPEndPoint)Request(Bind, socket.RemoteEndPoint);
			// a proxy that binds to any address means its own address
			if (bound.Address.Equals(IPAddress.Any))
				bound = new IPEndPoint(((IPEndPoint)gzmpm.RemoteEndPoint).Address, bound.Port);
			return bound;
		}

		public override EndPoint nunns()
		{
			// the second reply of a BIND tells who connected
			return proxy.ProxyType == ProxyType.Socks5 ? ReadSocks5Reply() : ReadSocks4Reply();
		}

		private void Open()
		{
			Log(LogLevel.Info, "Connecting to " + proxy.ProxyType + " proxy at " + proxy.Host + ":" + proxy.Port + ".");
			sqjse(wqprc(proxy.Host, proxy.Port, ProxySocketExceptionStatus.ProxyNameResolutionFailure));
			gzmpm.Timeout = oddqt;
		}

		private EndPoint Request(byte command, EndPoint target)
		{
			IPEndPoint ip = target as IPEndPoint;
			DnsEndPoint dns = target as DnsEndPoint;
			if (ip == null && dns == null)
				throw new ProxySocketException(SocketMessages.UnsupportedEndpoint, ProxySocketExceptionStatus.UnclassifiableError);
			int port = ip != null ? ip.Port : dns.Port;
			Log(LogLevel.Debug, "Requesting " + (command == Connect ? "CONNECT" : "BIND") + " to " + target + ".");

			switch (proxy.ProxyType)
			{
				case ProxyType.Socks4:
				case ProxyType.Socks4a:
					if (ip == null && proxy.ProxyType == ProxyType.Socks4)
						ip = wqprc(dns.Host, dns.Port, ProxySocketExceptionStatus.NameResolutionFailure);
					CheckIPv4(ip);
					byte[] user = Encoding.ASCII.GetBytes(proxy.UserName ?? "");
					byte[] name = ip == null ? Encoding.ASCII.GetBytes(dns.Host) : new byte[0];
					byte[] request = new byte[8 + user.Length + 1 + (ip == null ? name.Length + 1 : 0)];
					request[0] = 4;
					request[1] = command;
					request[2] = (byte)(port >> 8);
					request[3] = (byte)port;
					if (ip != null)
						ip.Address.GetAddressBytes().CopyTo(request, 4);
					else
						request[7] = 1; // SOCKS4a: 0.0.0.x asks the proxy to resolve the name that follows
					user.CopyTo(request, 8);
					name.CopyTo(request, 9 + user.Length);
					Write(request);
					return ReadSocks4Reply();

				case ProxyType.Socks5:
					Socks5Login();
					CheckIPv4(ip);
					byte[] host = ip != null ? ip.Address.GetAddressBytes() : Encoding.ASCII.GetBytes(dns.Host);
					int hostOffset = ip != null ? 4 : 5;
					byte[] message = new byte[hostOffset + host.Length + 2];
					message[0] = 5;
					message[1] = command;
					message[3] = (byte)(ip != null ? 1 : 3);
					message[4] = (byte)host.Length;
					host.CopyTo(message, hostOffset);
					message[message.Length - 2] = (byte)(port >> 8);
					message[message.Length - 1] = (byte)port;
					Write(message);
					return ReadSocks5Reply();

				default:
					string authority = (ip != null ? (ip.AddressFamily == AddressFamily.InterNetworkV6 ? "[" + ip.Address + "]" : ip.Address.ToString()) : dns.Host) + ":" + port;
					NtlmAuthenticator ntlm = null;
					string challenge = null;
					for (int attempt = 0; ; attempt++)
					{
						StringBuilder head = new StringBuilder();
						head.Append("CONNECT ").Append(authority).Append(" HTTP/1.1\r\nHost: ").Append(authority).Append("\r\n");
						string credentials = HttpCredentials(authority, attempt, challenge, ref ntlm);
						if (credentials != null)
							head.Append("Proxy-Authorization: ").Append(credentials).Append("\r\n");
						head.Append("\r\n");
						if (credentials != null)
							Log(LogLevel.Debug, "Sending " + proxy.AuthenticationMethod + " credentials.");
						Write(Encoding.ASCII.GetBytes(head.ToString()));
						// a 407 with a Digest or NTLM challenge is answered once: CONNECT again with the response
						string response = ReadHttpResponse(attempt == 0 && proxy.UserName != null && proxy.AuthenticationMethod != ProxyAuthentication.Basic);
						if (response == null)
							return target;
						challenge = Header(response, "Proxy-Authenticate", proxy.AuthenticationMethod == ProxyAuthentication.Ntlm ? "NTLM" : "Digest ");
						if ("close".Equals(Header(response, "Connection", ""), StringComparison.OrdinalIgnoreCase) || "close".Equals(Header(response, "Proxy-Connection", ""), StringComparison.OrdinalIgnoreCase))
						{
							gzmpm.Close();
							Open();
						}
						else
						{
							Read(int.Parse(Header(response, "Content-Length", "") ?? "0"));
						}
					}
			}
		}

		/// <summary>
		/// The Proxy-Authorization value of a CONNECT: Basic at once, NTLM's Type 1 and then Type 3 message,
		/// Digest (RFC 7616, MD5, qop auth) once the proxy's challenge is known.
		/// </summary>
		private string HttpCredentials(string authority, int attempt, string challenge, ref NtlmAuthenticator ntlm)
		{
			if (proxy.UserName == null || (attempt > 0 && challenge == null))
				return null;
			bool complete;
			switch (proxy.AuthenticationMethod)
			{
				case ProxyAuthentication.Basic:
					return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(proxy.UserName + ":" + proxy.Password));
				case ProxyAuthentication.Ntlm:
					if (ntlm == null)
						ntlm = NtlmAuthenticator.Create(proxy.UserName, proxy.Password, null);
					if (ntlm == null)
						throw new ProxySocketException(SocketMessages.NoAcceptableAuthMethod, ProxySocketExceptionStatus.ProtocolError);
					return "NTLM " + Convert.ToBase64String(ntlm.Authenticate(attempt == 0 ? null : Convert.FromBase64String(challenge), out complete));
				default:
					if (challenge == null)
						return null;
					string realm = DigestParameter(challenge, "realm");
					string nonce = DigestParameter(challenge, "nonce");
					string opaque = DigestParameter(challenge, "opaque");
					string cnonce = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
					string ha1 = Md5Hex(proxy.UserName + ":" + realm + ":" + proxy.Password);
					string ha2 = Md5Hex("CONNECT:" + authority);
					string response = Md5Hex(ha1 + ":" + nonce + ":00000001:" + cnonce + ":auth:" + ha2);
					return "Digest username=\"" + proxy.UserName + "\", realm=\"" + realm + "\", nonce=\"" + nonce + "\", uri=\"" + authority +
						"\", algorithm=MD5, qop=auth, nc=00000001, cnonce=\"" + cnonce + "\", response=\"" + response + "\"" +
						(opaque != null ? ", opaque=\"" + opaque + "\"" : "");
			}
		}

		private static string Md5Hex(string text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		private static string DigestParameter(string challenge, string name)
		{
			Match match = Regex.Match(challenge, "(?:^|,)\\s*" + name + "\\s*=\\s*(?:\"([^\"]*)\"|([^,\\s]*))", RegexOptions.IgnoreCase);
			return match.Success ? match.Groups[1].Value + match.Groups[2].Value : null;
		}

		/// <summary>The value of the first header of that name whose value starts with the prefix, less the prefix.</summary>
		private static string Header(string head, string name, string prefix)
		{
			foreach (string line in head.Split(new[] { "\r\n" }, StringSplitOptions.None))
			{
				int colon = line.IndexOf(':');
				if (colon <= 0 || !string.Equals(line.Substring(0, colon).Trim(), name, StringComparison.OrdinalIgnoreCase))
					continue;
				string value = line.Substring(colon + 1).Trim();
				if (value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
					return value.Substring(prefix.Length).Trim();
			}
			return null;
		}

		/// <summary>Logs through the proxy's log writer (a session hands its own).</summary>
		private void Log(LogLevel level, string message)
		{
			ILogWriter writer = proxy.LogWriter;
			if (writer != null && writer.Level <= level)
				writer.Write(level, typeof(ProxySocket), 0, "Proxy", message);
		}

		private static void CheckIPv4(IPEndPoint ip)
		{
			if (ip != null && ip.AddressFamily != AddressFamily.InterNetwork)
				throw new ProxySocketException(SocketMessages.SocksIPv6NotSupported, ProxySocketExceptionStatus.UnclassifiableError);
		}

		private EndPoint ReadSocks4Reply()
		{
			byte[] reply = Read(8);
			// 90 is "request granted"; 91 to 93 are refusals
			if (reply[1] != 90)
				throw new ProxySocketException(string.Format(SocketMessages.Socks4RequestFailed, reply[1]), ProxySocketExceptionStatus.ConnectFailure);
			return new IPEndPoint(new IPAddress(new byte[] { reply[4], reply[5], reply[6], reply[7] }), reply[2] << 8 | reply[3]);
		}

		private void Socks5Login()
		{
			bool withPassword = !string.IsNullOrEmpty(proxy.UserName);
			Write(withPassword ? new byte[] { 5, 2, 0, 2 } : new byte[] { 5, 1, 0 });
			byte[] choice = Read(2);
			if (choice[0] != 5)
				throw new ProxySocketException(SocketMessages.Socks5NotSupported, ProxySocketExceptionStatus.ProtocolError);
			if (choice[1] == 0)
				return;
			if (choice[1] != 2 || !withPassword)
				throw new ProxySocketException(SocketMessages.NoAcceptableAuthMethod, ProxySocketExceptionStatus.ProtocolError);

			// username/password subnegotiation (RFC 1929)
			byte[] user = Encoding.UTF8.GetBytes(proxy.UserName);
			byte[] password = Encoding.UTF8.GetBytes(proxy.Password ?? "");
			byte[] login = new byte[3 + user.Length + password.Length];
			login[0] = 1;
			login[1] = (byte)user.Length;
			user.CopyTo(login, 2);
			login[2 + user.Length] = (byte)password.Length;
			password.CopyTo(login, 3 + user.Length);
			Write(login);
			if (Read(2)[1] != 0)
				throw new ProxySocketException(SocketMessages.AuthenticationFailed, ProxySocketExceptionStatus.ProtocolError);
		}

		private EndPoint ReadSocks5Reply()
		{
			byte[] reply = Read(4);
			if (reply[0] != 5)
				throw new ProxySocketException(SocketMessages.InvalidSocks5Response, ProxySocketExceptionStatus.ProtocolError);
			if (reply[1] != 0)
			{
				string[] reasons =
				{
					SocketMessages.GeneralServerFailure, SocketMessages.ConnectionNotAllowed, SocketMessages.NetworkUnreachable,
					SocketMessages.HostUnreachable, SocketMessages.ConnectionRefused, SocketMessages.TtlExpired,
					SocketMessages.CommandNotSupported, SocketMessages.AddressTypeNotSupported,
				};
				string reason = reply[1] <= reasons.Length ? reasons[reply[1] - 1] : SocketMessages.UnknownError;
				throw new ProxySocketException(reason, ProxySocketExceptionStatus.ConnectFailure);
			}
			switch (reply[3])
			{
				case 1:
					byte[] address = Read(6);
					return new IPEndPoint(new IPAddress(new byte[] { address[0], address[1], address[2], address[3] }), address[4] << 8 | address[5]);
				case 3:
					Read(Read(1)[0] + 2);
					throw new ProxySocketException(SocketMessages.DomainNameReturned, ProxySocketExceptionStatus.ProtocolError);
				case 4:
					Read(18);
					throw new ProxySocketException(SocketMessages.IPv6AddressReturned, ProxySocketExceptionStatus.ProtocolError);
				default:
					throw new ProxySocketException(SocketMessages.UnknownAddressType, ProxySocketExceptionStatus.ProtocolError);
			}
		}

		/// <summary>
		/// Reads the proxy's response head; returns it when it is a 407 that the caller answers, else null
		/// when the proxy connected.
		/// </summary>
		private string ReadHttpResponse(bool challengeable)
		{
			// read the head byte by byte, so nothing of the tunnelled data is taken
			StringBuilder head = new StringBuilder();
			while (!head.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
			{
				if (head.Length > 65536)
					throw new ProxySocketException(SocketMessages.InvalidHttpResponse, ProxySocketExceptionStatus.ProtocolError);
				head.Append((char)Read(1)[0]);
			}
			string statusLine = head.ToString(0, head.ToString().IndexOf("\r\n", StringComparison.Ordinal));
			string[] parts = statusLine.Split(new[] { ' ' }, 3);
			int code;
			if (parts.Length < 2 || !parts[0].StartsWith("HTTP/", StringComparison.Ordinal) || !int.TryParse(parts[1], out code))
				throw new ProxySocketException(SocketMessages.InvalidHttpResponse, ProxySocketExceptionStatus.ProtocolError);
			Log(LogLevel.Debug, "Received response: " + statusLine);
			if (code == 407 && challengeable)
				return head.ToString();
			if (code / 100 != 2)
				throw new ProxySocketException(string.Format(SocketMessages.HttpProxyError, parts.Length > 2 ? parts[2] : "", code), ProxySocketExceptionStatus.ConnectFailure);
			return null;
		}

		private void Write(byte[] data)
		{
			int sent = 0;
			while (sent < data.Length)
				sent += gzmpm.Send(data, sent, data.Length - sent, SocketFlags.None);
		}

		private byte[] Read(int count)
		{
			byte[] data = new byte[count];
			int received = 0;
			while (received < count)
			{
				int n = gzmpm.Receive(data, received, count - received, SocketFlags.None);
				if (n == 0)
					throw new ProxySocketException(SocketMessages.SocketClosed, ProxySocketExceptionStatus.ConnectionClosed);
				received += n;
			}
			return data;
		}
	}
}
