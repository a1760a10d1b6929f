using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Rebex.Security.Certificates;
using Rebex.Net;
using Xunit;

namespace Networking.Tests
{
	// TlsSocket as a TLS 1.2, 1.1 and 1.0 client against openssl s_server (the later -tls1_2 etc.
	// of the options wins over OpensslServer's -tls1_3).
	public class Tls12Tests
	{
		// The classic core, as FTP's TlsSocket.ehspf makes it (the public constructors take the
		// task-based one), past the licence check vsbqj.
		class ClassicTlsSocket : TlsSocket
		{
			public ClassicTlsSocket(Socket socket) : base(new ProxySocket(socket), false, draralor.meoww.fksmj) { }

			internal override void vsbqj() { }
		}

		static TlsSocket Connect(int port, TlsVersion version = TlsVersion.TLS12, bool classic = false)
		{
			var tcp = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			tcp.Connect(IPAddress.Loopback, port);
			TlsSocket socket = classic ? new ClassicTlsSocket(tcp) : new TestTlsSocket(tcp);
			socket.Parameters.CommonName = "localhost";
			socket.Parameters.Version = version;
			socket.Parameters.CertificateVerifier = new TestCertificateVerifier();
			return socket;
		}

		// Sends a line to openssl s_server -rev and reads it back reversed.
		static void ExchangeLine(TlsSocket socket)
		{
			string line = string.Concat(Enumerable.Range(0, 60).Select(i => (char)('a' + i % 26)));
			Assert.Equal(line.Length + 1, socket.Send(Encoding.ASCII.GetBytes(line + "\n")));
			TlsTests.ReceiveText(socket, new string(line.Reverse().ToArray()) + "\n");
		}

		[Fact]
		public void NegotiatesEcdheRsaAesGcmAndExchangesDataLargerThanOneRecord()
		{
			using (var server = new OpensslServer("-tls1_2"))
			{
				var socket = Connect(server.Port);
				socket.Negotiate();
				Assert.Equal("TLS 1.2, AES 128-bit GCM, ECDHE", socket.Cipher.ToString());

				// 20000 bytes take two records each way: openssl prints what it receives and
				// sends the line typed on its input.
				// Digits only: openssl takes a chunk of its input that starts with some letters as a command.
				string line = string.Concat(Enumerable.Range(0, 20000).Select(i => (char)('0' + i % 10))) + "$";
				socket.Send(Encoding.ASCII.GetBytes(line + "\n"));
				server.WaitFor(line.Substring(line.Length - 50));
				server.Type(line);
				TlsTests.ReceiveText(socket, line + "\n");
			}
		}

		// The suites of each key exchange (ECDHE with RSA and ECDSA certificates, DHE, RSA key
		// transport) with AES-GCM, ChaCha20-Poly1305 and AES-CBC with HMAC-SHA1/SHA256/SHA384.
		public static readonly TheoryData<string, string> Suites = new TheoryData<string, string>
		{
			{ "ECDHE-RSA-AES256-GCM-SHA384", "TLS 1.2, AES 256-bit GCM, ECDHE" },
			{ "ECDHE-ECDSA-AES128-GCM-SHA256", "TLS 1.2, AES 128-bit GCM, ECDHE" },
			{ "ECDHE-RSA-CHACHA20-POLY1305", "TLS 1.2, Chacha20Poly1305 256-bit GCM, ECDHE" },
			{ "ECDHE-RSA-AES128-SHA256", "TLS 1.2, AES 128-bit CBC, ECDHE" },
			{ "ECDHE-ECDSA-AES256-SHA384", "TLS 1.2, AES 256-bit CBC, ECDHE" },
			{ "ECDHE-RSA-AES128-SHA", "TLS 1.2, AES 128-bit CBC, ECDHE" },
			{ "DHE-RSA-AES128-GCM-SHA256", "TLS 1.2, AES 128-bit GCM, DHE" },
			{ "DHE-RSA-AES256-SHA256", "TLS 1.2, AES 256-bit CBC, DHE" },
			{ "AES256-GCM-SHA384", "TLS 1.2, AES 256-bit GCM, RSA" },
			{ "AES128-SHA", "TLS 1.2, AES 128-bit CBC, RSA" },
		};

		[Theory]
		[MemberData(nameof(Suites))]
		public void NegotiatesEachKeyExchangeAndCipherWithOpenssl(string suite, string cipher)
		{
			string dir = System.IO.Directory.CreateTempSubdirectory("tls12").FullName;
			System.Diagnostics.Process.Start("openssl", "req -x509 -newkey ec -pkeyopt ec_paramgen_curve:P-256 -nodes -subj /CN=localhost -days 1 -keyout " + dir + "/eckey.pem -out " + dir + "/ec.pem").WaitForExit();
			using (var server = new OpensslServer("-tls1_2 -rev -cipher " + suite + " -dcert " + dir + "/ec.pem -dkey " + dir + "/eckey.pem"))
			{
				var socket = Connect(server.Port);
				socket.Parameters.AllowedSuites = TlsCipherSuite.All;
				socket.Negotiate();
				Assert.Equal(cipher, socket.Cipher.ToString());
				ExchangeLine(socket);
			}
		}

		// The default parameters (TLS 1.2 and 1.3) start on the TLS 1.3 core, whose ClientHello
		// also offers what TLS 1.2 needs; the server's TLS 1.2 answer moves TlsSocket to the
		// task-based core, which goes on from that ClientHello.
		[Fact]
		public void DefaultParametersFallBackToTls12()
		{
			using (var server = new OpensslServer("-tls1_2 -rev"))
			{
				var socket = Connect(server.Port, TlsVersion.TLS12 | TlsVersion.TLS13);
				socket.Negotiate();
				Assert.Equal(TlsProtocol.TLS12, socket.Cipher.Protocol);
				ExchangeLine(socket);
			}
		}

		// A receive of the shared transport that completes at once (the bytes were in the socket
		// already) leaves no receive in flight behind: the next receive reads again instead of
		// spinning on the finished one.
		[Fact]
		public void SharedReceiveChannelReadsOnAfterAReceiveThatCompletedAtOnce()
		{
			var shared = new draralor.SharedReceiveChannel(new StreamChannel(new MemoryStream(new byte[] { 1, 2 })));
			var buffer = new byte[1];
			Assert.Equal(1, shared.cfpiw(new ArraySegment<byte>(buffer)).Result);
			Assert.Equal(1, shared.cfpiw(new ArraySegment<byte>(buffer)).Result);
			Task<int> end = Task.Run(() => shared.cfpiw(new ArraySegment<byte>(buffer)));
			Assert.True(end.Wait(5000) && end.Result == 0);
		}

		// A channel over a stream whose receives complete at once.
		class StreamChannel : draralor.eroju
		{
			readonly Stream stream;

			public StreamChannel(Stream stream) { this.stream = stream; }

			public Task<int> cfpiw(ArraySegment<byte> buffer) => Task.FromResult(stream.Read(buffer.Array, buffer.Offset, buffer.Count));

			public Task<int> yvkux(ArraySegment<byte> buffer) => Task.FromResult(0);

			public Task vuqgd() => Task.CompletedTask;

			public Task yviyf() => Task.CompletedTask;

			public void Dispose() { }
		}

		// TLS 1.1 and 1.0 (which openssl serves at security level 0) with CBC and the MD5/SHA-1
		// PRF and signatures; the record protection's ciphers are given to GetObject.
		[Theory]
		[InlineData("-tls1_1 -cipher ALL:@SECLEVEL=0", TlsVersion.TLS11, "TLS 1.1, AES 128-bit CBC, ECDHE")]
		[InlineData("-tls1 -cipher ALL:@SECLEVEL=0", TlsVersion.TLS10, "TLS 1.0, AES 128-bit CBC, ECDHE")]
		[InlineData("-tls1 -cipher DHE-RSA-AES256-SHA:@SECLEVEL=0", TlsVersion.TLS10, "TLS 1.0, AES 256-bit CBC, DHE")]
		public void NegotiatesOlderVersionsAtSecurityLevel0(string options, TlsVersion version, string cipher)
		{
			using (var server = new OpensslServer(options + " -rev"))
			{
				var socket = Connect(server.Port, version);
				socket.Parameters.AllowedSuites = TlsCipherSuite.All;
				socket.Negotiate();
				Assert.Equal(cipher, socket.Cipher.ToString());
				ExchangeLine(socket);
				Assert.IsAssignableFrom<System.Security.Cryptography.ICryptoTransform>(socket.GetObject("ReadStateCipher"));
				Assert.IsAssignableFrom<System.Security.Cryptography.ICryptoTransform>(socket.GetObject("WriteStateCipher"));
			}
		}

		[Fact]
		public async Task NegotiatesExchangesAndShutsDownAsynchronouslyOnTheClassicCore()
		{
			using (var server = new OpensslServer("-tls1_2 -rev"))
			{
				var socket = Connect(server.Port, classic: true);
				await Task.Factory.FromAsync(socket.BeginNegotiate, socket.EndNegotiate, null);
				byte[] line = Encoding.ASCII.GetBytes("abcdef\n");
				Assert.Equal(line.Length, await socket.SendAsync(new ArraySegment<byte>(line)));
				byte[] buffer = new byte[100];
				int n = await socket.ReceiveAsync(new ArraySegment<byte>(buffer));
				Assert.Equal("fedcba\n", Encoding.ASCII.GetString(buffer, 0, n));
				await socket.ShutdownAsync();
				server.WaitFor("CONNECTION CLOSED");
			}
		}

		[Fact]
		public async Task NegotiatesAsynchronouslyOnTheTaskBasedCore()
		{
			using (var server = new OpensslServer("-tls1_2 -rev"))
			{
				var socket = Connect(server.Port);
				await socket.NegotiateAsync();
				ExchangeLine(socket);
			}
		}

		[Fact]
		public void UntrustedServerCertificateIsRefused()
		{
			using (var server = new OpensslServer("-tls1_2 -rev"))
			{
				var socket = Connect(server.Port);
				socket.Parameters.CertificateVerifier = CertificateVerifier.Default;
				var error = Assert.Throws<TlsException>(() => socket.Negotiate());
				Assert.Contains("unknown certificate authority", error.Message);
				server.WaitFor("alert unknown ca");
			}
		}

		// TLS 1.2 signs the CertificateVerify with a hash the server names, TLS 1.0 with MD5 and SHA-1.
		[Theory]
		[InlineData("-tls1_2", TlsVersion.TLS12)]
		[InlineData("-tls1 -cipher ALL:@SECLEVEL=0", TlsVersion.TLS10)]
		public void ClientCertificateIsSentWhenAsked(string options, TlsVersion version)
		{
			using (var server = new OpensslServer(options + " -Verify 1 -rev"))
			{
				var socket = Connect(server.Port, version);
				socket.Parameters.AllowedSuites = TlsCipherSuite.All;
				socket.Parameters.CertificateRequestHandler = CertificateRequestHandler.CreateRequestHandler(new CertificateCollection { new Certificate(TlsServerTests.MakeCertificate("CN=client")) });
				socket.Negotiate();
				ExchangeLine(socket);
				server.WaitFor("Peer certificate: CN = client");
			}
		}

		// A second connection with the first one's session resumes it (RFC 5246 7.3).
		[Fact]
		public void ResumesTheSessionGiven()
		{
			using (var server = new OpensslServer("-tls1_2 -no_ticket"))
			{
				var first = Connect(server.Port);
				first.Negotiate();
				TlsSession session = first.Session;
				first.Shutdown(SocketShutdown.Both);
				first.Close();
				server.WaitFor("CONNECTION CLOSED");

				var second = Connect(server.Port);
				second.Parameters.Session = session;
				second.Negotiate();
				Assert.Same(session, second.Session);
				second.Send(Encoding.ASCII.GetBytes("resumed\n"));
				server.WaitFor("Reused session-id");
				server.WaitFor("resumed");
			}
		}

		// Renegotiation (RFC 5746) on the secured connection, then data again.
		[Fact]
		public void RenegotiatesSecurely()
		{
			using (var server = new OpensslServer("-tls1_2 -rev -client_renegotiation"))
			{
				var socket = Connect(server.Port);
				socket.Negotiate();
				ExchangeLine(socket);
				TlsSession first = socket.Session;
				socket.Renegotiate();
				Assert.NotEqual(first.Id, socket.Session.Id);
				ExchangeLine(socket);
			}
		}

		// A server with no suite the client allows answers handshake_failure, which the
		// exception names.
		[Fact]
		public void NoCommonSuiteGivesTheServersAlert()
		{
			using (var server = new OpensslServer("-tls1_2 -rev -cipher AES128-SHA"))
			{
				var socket = Connect(server.Port);
				socket.Parameters.AllowedSuites = TlsCipherSuite.ECDHE_RSA_WITH_AES_128_GCM_SHA256;
				var error = Assert.Throws<TlsException>(() => socket.Negotiate());
				Assert.Contains("HandshakeFailure", error.Message);
			}
		}

		// Unprotect sends close_notify and waits for the server's; the connection then goes on
		// in plain text (an SslStream server that leaves the socket open reads it).
		[Fact]
		public void UnprotectGoesOnInPlainText()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				Task<string> served = Task.Run(async () =>
				{
					using (var tcp = await listener.AcceptTcpClientAsync())
					using (var tls = new System.Net.Security.SslStream(tcp.GetStream(), true))
					{
						await tls.AuthenticateAsServerAsync(new System.Net.Security.SslServerAuthenticationOptions { ServerCertificate = TlsServerTests.MakeCertificate(), EnabledSslProtocols = System.Security.Authentication.SslProtocols.Tls12 });
						byte[] buffer = new byte[100];
						Assert.Equal(0, await tls.ReadAsync(buffer));
						await tls.ShutdownAsync();
						int n = await tcp.GetStream().ReadAsync(buffer);
						return Encoding.ASCII.GetString(buffer, 0, n);
					}
				});

				var socket = Connect(((IPEndPoint)listener.LocalEndpoint).Port);
				socket.Negotiate();
				socket.Unprotect();
				Assert.False(socket.IsSecure);
				socket.Send(Encoding.ASCII.GetBytes("plain"));
				Assert.Equal("plain", served.Result);
			}
			finally
			{
				listener.Stop();
			}
		}
	}
}
