using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net;
using Xunit;

namespace Networking.Tests
{
	public class ProxyTests
	{
		internal static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		// A one-connection echo server on 127.0.0.1; returns its port.
		internal static int StartEchoServer()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Task.Run(() =>
			{
				using (Socket s = listener.AcceptSocket())
				{
					var buffer = new byte[256];
					int n;
					while ((n = s.Receive(buffer)) > 0)
						s.Send(buffer, 0, n, SocketFlags.None);
				}
				listener.Stop();
			});
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		// Starts a proxy server with its config in a temp folder and waits until it accepts connections.
		// files: name and text of further files that the config names (DIR/name)
		static Process StartServer(string file, string arguments, string configName, string config, int port, params string[] files)
		{
			string dir = Directory.CreateTempSubdirectory("proxy").FullName;
			// squid writes its log here as the user it drops to (proxy)
			File.SetUnixFileMode(dir, (UnixFileMode)0x1ff);
			string path = Path.Combine(dir, configName);
			File.WriteAllText(path, config.Replace("DIR", dir));
			for (int i = 0; i < files.Length; i += 2)
				File.WriteAllText(Path.Combine(dir, files[i]), files[i + 1]);
			var process = Process.Start(new ProcessStartInfo(file, string.Format(arguments, path)) { RedirectStandardError = true, RedirectStandardOutput = true });
			for (int i = 0; i < 100; i++)
			{
				try
				{
					using (var probe = new TcpClient("127.0.0.1", port))
						return process;
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			process.Kill(true);
			throw new Exception(file + " did not start: " + process.StandardError.ReadToEnd());
		}

		// Connects through the proxy to an echo server and checks the data comes back; then stops the proxy.
		static void AssertEchoThrough(Process server, ProxyType type, int port, string targetHost)
		{
			try
			{
				AssertEchoThrough(new Proxy(type, "127.0.0.1", port), targetHost);
			}
			finally
			{
				server.Kill(true);
			}
		}

		static void AssertEchoThrough(Proxy proxy, string targetHost)
		{
				int target = StartEchoServer();
				ISocket socket = ((ISocketFactory)proxy).CreateSocket();
				socket.Timeout = 10000;
				socket.Connect(targetHost, target);
				byte[] ping = Encoding.ASCII.GetBytes("ping through proxy");
				socket.Send(ping, 0, ping.Length, SocketFlags.None);
				var buffer = new byte[ping.Length];
				int received = 0;
				while (received < buffer.Length)
					received += socket.Receive(buffer, received, buffer.Length - received, SocketFlags.None);
				Assert.Equal(ping, buffer);
				socket.Close();
		}

		static Process StartDante(int port)
		{
			return StartServer("/usr/sbin/danted", "-f {0}", "danted.conf",
				"logoutput: DIR/danted.log\ninternal: 127.0.0.1 port = " + port + "\nexternal: 127.0.0.1\n" +
				"socksmethod: none\nclientmethod: none\nuser.privileged: root\nuser.unprivileged: nobody\n" +
				"client pass { from: 127.0.0.0/8 to: 0.0.0.0/0 }\nsocks pass { from: 127.0.0.0/8 to: 0.0.0.0/0 }\n", port);
		}

		[Theory]
		[InlineData(ProxyType.Socks4)]
		[InlineData(ProxyType.Socks5)]
		public void SocksProxyConnectsToTarget(ProxyType type)
		{
			int port = FreePort();
			AssertEchoThrough(StartDante(port), type, port, "localhost");
		}

		static Process StartTinyproxy(int port, string extra = "")
		{
			return StartServer("/usr/bin/tinyproxy", "-d -c {0}", "tinyproxy.conf",
				"Port " + port + "\nListen 127.0.0.1\nTimeout 30\nAllow 127.0.0.1\nUser nobody\nGroup nogroup\n" + extra, port);
		}

		[Fact]
		public void HttpConnectProxyConnectsToTarget()
		{
			int port = FreePort();
			AssertEchoThrough(StartTinyproxy(port), ProxyType.HttpConnect, port, "127.0.0.1");
		}

		[Fact]
		public void HttpConnectProxyRefusesWithoutCredentialsAndAcceptsBasic()
		{
			int port = FreePort();
			Process tinyproxy = StartTinyproxy(port, "BasicAuth tester secret\n");
			try
			{
				int target = StartEchoServer();
				var refused = Assert.Throws<ProxySocketException>(() => new ProxySocket(new Proxy(ProxyType.HttpConnect, "127.0.0.1", port)).Connect("127.0.0.1", target));
				Assert.StartsWith("Error 407 returned by a HTTP proxy", refused.Message);

				var log = new SshTests.LinesLog { Level = Rebex.LogLevel.Debug };
				var proxy = new Proxy(ProxyType.HttpConnect, "127.0.0.1", port) { UserName = "tester", Password = "secret", LogWriter = log };
				var socket = new ProxySocket(proxy);
				socket.Connect("127.0.0.1", target);
				Assert.True(socket.Connected);
				Assert.Contains(log.Lines, line => line.EndsWith("ProxySocket(0) Proxy: Connecting to HttpConnect proxy at 127.0.0.1:" + port + "."));
				Assert.Contains(log.Lines, line => line.EndsWith("Proxy: Sending Basic credentials."));
				Assert.Contains(log.Lines, line => line.Contains("Proxy: Received response: HTTP/1.0 200"));
				socket.Close();
			}
			finally
			{
				tinyproxy.Kill(true);
			}
		}

		// Runs Debian's ntlm_fake_auth (it accepts any password). Its Type 2 message leaves the target name's offset
		// unset (0xaaaaaaae), so this moves the name behind an empty target info block (offset 48), as NTLM lays it out.
		const string NtlmHelper = @"import base64, struct, subprocess, sys
helper = subprocess.Popen(['/usr/lib/squid/ntlm_fake_auth'], stdin=subprocess.PIPE, stdout=subprocess.PIPE, text=True)
for line in sys.stdin:
    helper.stdin.write(line)
    helper.stdin.flush()
    reply = helper.stdout.readline()
    if reply.startswith('TT '):
        m = base64.b64decode(reply[3:])
        m = m[:16] + struct.pack('<I', 48) + m[20:40] + struct.pack('<HHI', 0, 0, 48) + m[40:]
        reply = 'TT ' + base64.b64encode(m).decode() + '\n'
    sys.stdout.write(reply)
    sys.stdout.flush()
";

		[Fact]
		public void HttpConnectProxyAnswersDigestAndNtlmChallenges()
		{
			int port = FreePort();
			Process squid = StartServer("/usr/sbin/squid", "-N -f {0}", "squid.conf",
				"http_port 127.0.0.1:" + port + "\npid_filename DIR/squid.pid\ncache_log DIR/cache.log\naccess_log none\ncache deny all\n" +
				"auth_param digest program /usr/lib/squid/digest_file_auth DIR/passwd\nauth_param digest realm proxytest\n" +
				"auth_param ntlm program /usr/bin/python3 DIR/ntlm.py\n" +
				"acl users proxy_auth REQUIRED\nhttp_access allow users\nhttp_access deny all\n", port, "passwd", "tester:secret\n", "ntlm.py", NtlmHelper);
			try
			{
				AssertEchoThrough(new Proxy(ProxyType.HttpConnect, ProxyAuthentication.Digest, "127.0.0.1", port, new NetworkCredential("tester", "secret")), "127.0.0.1");
				AssertEchoThrough(new Proxy(ProxyType.HttpConnect, ProxyAuthentication.Ntlm, "127.0.0.1", port, new NetworkCredential("tester", "secret")), "127.0.0.1");

				var wrong = new Proxy(ProxyType.HttpConnect, ProxyAuthentication.Digest, "127.0.0.1", port, new NetworkCredential("tester", "wrong"));
				var refused = Assert.Throws<ProxySocketException>(() => new ProxySocket(wrong).Connect("127.0.0.1", FreePort()));
				Assert.StartsWith("Error 407 returned by a HTTP proxy", refused.Message);
			}
			finally
			{
				squid.Kill(true);
			}
		}

		[Fact]
		public void FtpSessionWriterCarriesProxyLogAndHidesPassword()
		{
			int port = FreePort();
			Process tinyproxy = StartTinyproxy(port);
			try
			{
				using (var vsftpd = new VsftpdServer())
				{
					var log = new SshTests.LinesLog { Level = Rebex.LogLevel.Verbose };
					var ftp = new Ftp { LogWriter = log };
					ftp.SetSocketFactory(new Proxy(ProxyType.HttpConnect, "127.0.0.1", port));
					ftp.DoConnectImpl("127.0.0.1", vsftpd.Port, null, SslMode.None, FtpSecureUpgradeType.Any);
					ftp.Login(VsftpdServer.User, VsftpdServer.Password);
					string session = "Ftp(" + ftp.InstanceId + ") ";
					Assert.Contains(log.Lines, line => line.Contains(session + "Proxy: Connecting to HttpConnect proxy at 127.0.0.1:" + port + "."));
					Assert.Contains(log.Lines, line => line.EndsWith("Sent data over control connection: (18 hidden bytes)."));

					// a socket's own writer over the session's (as TlsSocket makes) is hidden too; a data connection's is prefixed
					byte[] password = Encoding.ASCII.GetBytes("PASS " + VsftpdServer.Password + "\r\n");
					var socketLog = new draralor.xzccw(typeof(TlsSocket), 7, ftp.ihjhn);
					using (ftp.ihjhn.ixtyk(true))
						socketLog.meykt(Rebex.LogLevel.Verbose, "TLS", "Sent: ", password, 0, password.Length);
					ftp.ihjhn.xnpmw("Data connection: ").Write(Rebex.LogLevel.Info, typeof(TlsSocket), 7, "TLS", "Negotiating.");
					Assert.Contains(session + "TLS: Sent: (18 hidden bytes).", log.Lines[log.Lines.Count - 2]);
					Assert.EndsWith(session + "TLS: Data connection: Negotiating.", log.Lines[log.Lines.Count - 1]);
					Assert.DoesNotContain(log.Lines, line => line.Contains("2D 70 77 31"));
					ftp.Disconnect();
				}
			}
			finally
			{
				tinyproxy.Kill(true);
			}
		}

		// An FTP active-mode data connection: listen beside the control connection, the server connects in.
		static void AssertListenAccept(ProxySocket control, ProxySocket data)
		{
			control.Connect("127.0.0.1", StartEchoServer());
			var endPoint = (IPEndPoint)data.Listen(control);
			using (var server = new TcpClient())
			{
				server.Connect(endPoint);
				ISocket accepted = data.Accept();
				byte[] hello = Encoding.ASCII.GetBytes("hello");
				accepted.Send(hello, 0, hello.Length, SocketFlags.None);
				var buffer = new byte[5];
				Assert.Equal(5, server.GetStream().ReadAtLeast(buffer, 5));
				Assert.Equal(hello, buffer);
			}
		}

		[Fact]
		public void ListeningSocketAcceptsIncomingConnection()
		{
			AssertListenAccept(new ProxySocket(), new ProxySocket());

			int port = FreePort();
			Process dante = StartDante(port);
			try
			{
				var proxy = new Proxy(ProxyType.Socks5, "127.0.0.1", port);
				AssertListenAccept(new ProxySocket(proxy), new ProxySocket(proxy));
			}
			finally
			{
				dante.Kill(true);
			}
		}

		[Fact]
		public void RefusedConnectionFailsDirectlyAndThroughSocks5()
		{
			int closed = FreePort();
			var direct = Assert.Throws<ProxySocketException>(() => new ProxySocket().Connect("127.0.0.1", closed));
			Assert.Equal(ProxySocketExceptionStatus.ConnectFailure, direct.Status);

			int port = FreePort();
			Process dante = StartDante(port);
			try
			{
				var socket = new ProxySocket(new Proxy(ProxyType.Socks5, "127.0.0.1", port));
				var refused = Assert.Throws<ProxySocketException>(() => socket.Connect("127.0.0.1", closed));
				Assert.Equal("Connection refused.", refused.Message);
			}
			finally
			{
				dante.Kill(true);
			}
		}
	}
}
