using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Rebex.Net;
using Rebex.Security.Certificates;
using Xunit;

namespace Networking.Tests
{
	// TlsSocket as a TLS 1.3 server (Entity = Server) on a socket accepted on 127.0.0.1.
	public class TlsServerTests
	{
		// A self-signed RSA certificate (CN=localhost unless named) with its private key.
		internal static X509Certificate2 MakeCertificate(string subject = "CN=localhost")
		{
			using (var key = RSA.Create(2048))
				return new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
		}

		// Accepts one connection and makes it a TLS server socket with the certificate.
		internal static async Task<TestTlsSocket> Accept(TcpListener listener, X509Certificate2 certificate)
		{
			Socket tcp = await listener.AcceptSocketAsync();
			var socket = new TestTlsSocket(tcp);
			socket.Parameters.Entity = TlsConnectionEnd.Server;
			socket.Parameters.hsgnh = new[] { new CertificateChain(new Certificate(certificate)) };
			return socket;
		}

		internal static TcpListener Listen()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			return listener;
		}

		internal static int PortOf(TcpListener listener) => ((IPEndPoint)listener.LocalEndpoint).Port;

		[Fact]
		public void OpensslClientNegotiatesAndExchangesData()
		{
			var listener = Listen();
			try
			{
				Task<TestTlsSocket> accepted = Accept(listener, MakeCertificate());
				using (var client = new OpensslProcess("s_client -tls1_3 -connect 127.0.0.1:" + PortOf(listener)))
				{
					TestTlsSocket server = accepted.Result;
					server.Negotiate();
					server.Send(Encoding.ASCII.GetBytes("server line\n"));
					client.WaitFor("server line");
					client.Type("client line");
					TlsTests.ReceiveText(server, "client line\n");
					Assert.Equal(TlsProtocol.TLS13, server.Cipher.Protocol);
					// The client's KeyUpdates ("k" twice, then "K", which asks for ours) move the
					// keys each time. s_client sends the KeyUpdate as it takes the command and drops
					// the rest of what it read with it, so each line is typed once it has printed
					// KEYUPDATE; the line then comes right behind the KeyUpdate, often in one read.
					string[] commands = { "k", "k", "K" };
					for (int i = 0; i < commands.Length; i++)
					{
						client.Type(commands[i]);
						client.WaitFor("KEYUPDATE", i + 1);
						client.Type("line " + i);
						TlsTests.ReceiveText(server, "line " + i + "\n");
						server.Send(Encoding.ASCII.GetBytes("reply " + i + "\n"));
						client.WaitFor("reply " + i);
					}
				}
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public async Task SslStreamClientNegotiatesAndExchangesData()
		{
			var listener = Listen();
			try
			{
				Task<TestTlsSocket> accepted = Accept(listener, MakeCertificate());
				using (var tcp = new TcpClient())
				{
					await tcp.ConnectAsync(IPAddress.Loopback, PortOf(listener));
					using (var client = new SslStream(tcp.GetStream(), false, (sender, certificate, chain, errors) => certificate.Subject == "CN=localhost"))
					{
						TestTlsSocket server = await accepted;
						Task negotiated = Task.Run(() => server.Negotiate());
						await client.AuthenticateAsClientAsync(new SslClientAuthenticationOptions { TargetHost = "localhost", EnabledSslProtocols = SslProtocols.Tls13 });
						await negotiated;
						await client.WriteAsync(Encoding.ASCII.GetBytes("client line\n"));
						TlsTests.ReceiveText(server, "client line\n");
						server.Send(Encoding.ASCII.GetBytes("server line\n"));
						byte[] buffer = new byte[12];
						await client.ReadExactlyAsync(buffer);
						Assert.Equal("server line\n", Encoding.ASCII.GetString(buffer));
						Assert.Equal(SslProtocols.Tls13, client.SslProtocol);
					}
				}
			}
			finally
			{
				listener.Stop();
			}
		}

		// The server's tickets resume a later connection: openssl s_client's (-sess_out, then
		// -sess_in) and a TlsSocket client's (Parameters.Session).
		[Fact]
		public async Task SessionTicketsResumeLaterConnections()
		{
			var listener = Listen();
			X509Certificate2 certificate = MakeCertificate();
			string sessionFile = Path.Combine(Directory.CreateTempSubdirectory("tls").FullName, "session.pem");
			try
			{
				Task<TestTlsSocket> accepted = Accept(listener, certificate);
				using (var client = new OpensslProcess("s_client -tls1_3 -servername localhost -sess_out " + sessionFile + " -connect 127.0.0.1:" + PortOf(listener)))
				{
					TestTlsSocket server = await accepted;
					server.Negotiate();
					server.Send(Encoding.ASCII.GetBytes("server line\n"));
					client.WaitFor("server line");
				}
				accepted = Accept(listener, certificate);
				using (var client = new OpensslProcess("s_client -tls1_3 -servername localhost -sess_in " + sessionFile + " -connect 127.0.0.1:" + PortOf(listener)))
				{
					TestTlsSocket server = await accepted;
					server.Negotiate();
					client.WaitFor("Reused, TLSv1.3");
				}

				// The resumed connection sees no certificate: a verifier refusing every one passes.
				TlsSession session = null;
				for (int i = 0; i < 2; i++)
				{
					accepted = Accept(listener, certificate);
					var client = TlsTests.Connect(PortOf(listener));
					if (session != null)
					{
						client.Parameters.Session = session;
						client.Parameters.CertificateVerifier = new SubjectVerifier("CN=nobody");
					}
					TestTlsSocket server = await accepted;
					Task negotiated = Task.Run(() => server.Negotiate());
					client.Negotiate();
					await negotiated;
					server.Send(Encoding.ASCII.GetBytes("server line\n"));
					TlsTests.ReceiveText(client, "server line\n");
					session = client.Session;
					Assert.NotNull(session);
				}
			}
			finally
			{
				listener.Stop();
			}
		}

		// Unprotect on both sides (close_notify both ways, or none with SilentUnprotect) leaves the
		// connection open for plain data; the record protection in use is given by GetObject before.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public async Task UnprotectGoesOnPlain(bool silent)
		{
			var listener = Listen();
			try
			{
				Task<TestTlsSocket> accepted = Accept(listener, MakeCertificate());
				var client = TlsTests.Connect(PortOf(listener));
				TestTlsSocket server = await accepted;
				if (silent)
				{
					client.Parameters.Options |= TlsOptions.SilentUnprotect;
					server.Parameters.Options |= TlsOptions.SilentUnprotect;
				}
				Task negotiated = Task.Run(() => server.Negotiate());
				client.Negotiate();
				await negotiated;
				// A command and its reply, as FTP's CCC before Unprotect.
				client.Send(Encoding.ASCII.GetBytes("secured\n"));
				TlsTests.ReceiveText(server, "secured\n");
				server.Send(Encoding.ASCII.GetBytes("secured reply\n"));
				TlsTests.ReceiveText(client, "secured reply\n");
				Assert.NotNull(client.GetObject("ReadStateCipher"));
				Assert.NotNull(client.GetObject("WriteStateCipher"));

				Task unprotected = Task.Run(() => server.Unprotect());
				client.Unprotect();
				await unprotected;
				client.Send(Encoding.ASCII.GetBytes("plain\n"));
				TlsTests.ReceiveText(server, "plain\n");
				server.Send(Encoding.ASCII.GetBytes("plain reply\n"));
				TlsTests.ReceiveText(client, "plain reply\n");
			}
			finally
			{
				listener.Stop();
			}
		}

		// A client whose only suite (or group) the server lacks gets handshake_failure (RFC 8446 4.1.1).
		[Theory]
		[InlineData("-ciphersuites TLS_AES_128_CCM_SHA256")]
		[InlineData("-groups X448")]
		public void ClientWithNoCommonSuiteOrGroupGetsHandshakeFailure(string option)
		{
			var listener = Listen();
			try
			{
				Task<TestTlsSocket> accepted = Accept(listener, MakeCertificate());
				using (var client = new OpensslProcess("s_client -tls1_3 " + option + " -connect 127.0.0.1:" + PortOf(listener)))
				{
					TestTlsSocket server = accepted.Result;
					Assert.Throws<TlsException>(() => server.Negotiate());
					// Closing after the refusal sends no close_notify and waits for none.
					var watch = System.Diagnostics.Stopwatch.StartNew();
					server.Close();
					Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10));
					client.WaitFor("alert handshake failure");
				}
			}
			finally
			{
				listener.Stop();
			}
		}

		// Accepts the chain whose leaf has the subject given.
		internal class SubjectVerifier : ICertificateVerifier
		{
			readonly string subject;

			public SubjectVerifier(string subject)
			{
				this.subject = subject;
			}

			public TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain)
			{
				return certificateChain.LeafCertificate.GetSubjectName() == subject ? TlsCertificateAcceptance.Accept : TlsCertificateAcceptance.Bad;
			}
		}

		// A server that requires a client certificate gets the one the client's request handler picks.
		[Fact]
		public async Task RequiredClientCertificateIsSentAndReceived()
		{
			var listener = Listen();
			try
			{
				Task<TestTlsSocket> accepted = Accept(listener, MakeCertificate());
				var tcp = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				tcp.Connect(IPAddress.Loopback, PortOf(listener));
				var client = new TestTlsSocket(tcp);
				client.Parameters.CommonName = "localhost";
				client.Parameters.CertificateVerifier = new TestCertificateVerifier();
				client.Parameters.CertificateRequestHandler = CertificateRequestHandler.CreateRequestHandler(new CertificateCollection { new Certificate(MakeCertificate("CN=client")) });
				TestTlsSocket server = await accepted;
				server.Parameters.CertificatePolicy = TlsCertificatePolicy.RequireClientCertificate;
				server.Parameters.CertificateVerifier = new SubjectVerifier("CN=client");
				Task negotiated = Task.Run(() => server.Negotiate());
				client.Negotiate();
				await negotiated;
				Assert.Equal("CN=client", server.ClientCertificate.LeafCertificate.GetSubjectName());
				client.Send(Encoding.ASCII.GetBytes("client line\n"));
				TlsTests.ReceiveText(server, "client line\n");
			}
			finally
			{
				listener.Stop();
			}
		}

		// A TlsSocket client sends the certificate its request handler picks to openssl s_server -Verify.
		[Fact]
		public void ClientCertificateIsSentToOpensslServer()
		{
			using (var server = new OpensslServer("-Verify 1 -rev"))
			{
				var tcp = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				tcp.Connect(IPAddress.Loopback, server.Port);
				var client = new TestTlsSocket(tcp);
				client.Parameters.CommonName = "localhost";
				client.Parameters.CertificateVerifier = new TestCertificateVerifier();
				client.Parameters.CertificateRequestHandler = CertificateRequestHandler.CreateRequestHandler(new CertificateCollection { new Certificate(MakeCertificate("CN=client")) });
				client.Negotiate();
				client.Send(Encoding.ASCII.GetBytes("olleh\n"));
				TlsTests.ReceiveText(client, "hello\n");
				server.WaitFor("Peer certificate: CN = client");
			}
		}
	}
}
