using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Rebex.Net;
using Rebex.Security.Certificates;
using Xunit;
using static Networking.Tests.TlsServerTests;

namespace Networking.Tests
{
	// TlsSocket as a TLS 1.2, 1.1 and 1.0 server (Entity = Server) against openssl s_client and
	// against its own client.
	public class Tls12ServerTests
	{
		[Fact]
		public void OpensslClientNegotiatesTls12AndExchangesDataLargerThanOneRecord()
		{
			RunClient("-tls1_2", (client, accepted) =>
			{
				TestTlsSocket server = accepted.Result;
				server.Negotiate();
				Assert.Equal("TLS 1.2, AES 128-bit GCM, ECDHE", server.Cipher.ToString());

				// 20000 bytes take two records each way. Digits only: s_client takes a line
				// starting with some letters as a command.
				string line = string.Concat(Enumerable.Range(0, 20000).Select(i => (char)('0' + i % 10))) + "$";
				server.Send(Encoding.ASCII.GetBytes(line + "\n"));
				client.WaitFor(line.Substring(line.Length - 50));
				client.Type(line);
				TlsTests.ReceiveText(server, line + "\n");
			});
		}
	

		// Runs s_client with the options against a TlsSocket server (with an RSA and an ECDSA
		// certificate) that the parameters are set on, and exchanges a line each way.
		static TestTlsSocket Serve(OpensslProcess client, Task<TestTlsSocket> accepted, Action<TlsParameters> setup)
		{
			TestTlsSocket server = accepted.Result;
			using (var key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
			{
				X509Certificate2 ec = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256).CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
				server.Parameters.hsgnh = new[] { server.Parameters.hsgnh[0], new CertificateChain(new Certificate(ec)) };
			}
			setup(server.Parameters);
			server.Negotiate();
			server.Send(Encoding.ASCII.GetBytes("server line\n"));
			client.WaitFor("server line");
			client.Type("12345");
			TlsTests.ReceiveText(server, "12345\n");
			return server;
		}

		static void RunClient(string options, Action<OpensslProcess, Task<TestTlsSocket>> run)
		{
			var listener = Listen();
			try
			{
				Task<TestTlsSocket> accepted = Accept(listener, MakeCertificate());
				using (var client = new OpensslProcess("s_client " + options + " -connect 127.0.0.1:" + PortOf(listener)))
					run(client, accepted);
			}
			finally
			{
				listener.Stop();
			}
		}

		// The client tests' suites (Tls12Tests.Suites), served.
		[Theory]
		[MemberData(nameof(Tls12Tests.Suites), MemberType = typeof(Tls12Tests))]
		public void OpensslClientNegotiatesEachKeyExchangeAndCipher(string suite, string cipher)
		{
			RunClient("-tls1_2 -cipher " + suite, (client, accepted) =>
				Assert.Equal(cipher, Serve(client, accepted, parameters =>
				{
					// TLS 1.2 only: the task-based core reads the ClientHello itself.
					parameters.Version = TlsVersion.TLS12;
					parameters.AllowedSuites = TlsCipherSuite.All;
				}).Cipher.ToString()));
		}

		// TLS 1.1 and 1.0, which openssl offers at security level 0 only.
		[Theory]
		[InlineData("-tls1_1", "TLS 1.1, AES 128-bit CBC, ECDHE")]
		[InlineData("-tls1", "TLS 1.0, AES 128-bit CBC, ECDHE")]
		public void OpensslClientNegotiatesOlderVersions(string version, string cipher)
		{
			RunClient(version + " -cipher ECDHE-RSA-AES128-SHA:@SECLEVEL=0", (client, accepted) =>
				Assert.Equal(cipher, Serve(client, accepted, parameters =>
				{
					parameters.Version |= TlsVersion.TLS10 | TlsVersion.TLS11;
					parameters.AllowedSuites = TlsCipherSuite.All;
				}).Cipher.ToString()));
		}

		// A server that requires a client certificate gets it (signed with MD5 and SHA-1 under
		// TLS 1.0), refuses none with handshake_failure and one its verifier rejects with
		// bad_certificate.
		[Theory]
		[InlineData("-tls1_2", "client", null)]
		[InlineData("-tls1 -cipher ECDHE-RSA-AES128-SHA:@SECLEVEL=0", "client", null)]
		[InlineData("-tls1_2", null, "alert handshake failure")]
		[InlineData("-tls1_2", "other", "alert bad certificate")]
		public void RequiredClientCertificateIsChecked(string options, string subject, string alert)
		{
			string dir = Directory.CreateTempSubdirectory("tls12srv").FullName;
			if (subject != null)
			{
				System.Diagnostics.Process.Start("openssl", "req -x509 -newkey rsa:2048 -nodes -subj /CN=" + subject + " -days 1 -keyout " + dir + "/key.pem -out " + dir + "/cert.pem").WaitForExit();
				options += " -cert " + dir + "/cert.pem -key " + dir + "/key.pem";
			}
			RunClient(options, (client, accepted) =>
			{
				Action<TlsParameters> setup = parameters =>
				{
					parameters.Version |= TlsVersion.TLS10;
					parameters.AllowedSuites = TlsCipherSuite.All;
					parameters.CertificatePolicy = TlsCertificatePolicy.RequireClientCertificate;
					parameters.CertificateVerifier = new SubjectVerifier("CN=client");
				};
				if (alert == null)
				{
					Assert.Equal("CN=client", Serve(client, accepted, setup).ClientCertificate.LeafCertificate.GetSubjectName());
					return;
				}
				Assert.Throws<TlsException>(() => Serve(client, accepted, setup));
				client.WaitFor(alert);
			});
		}

		// s_client -reconnect connects five times more, resuming the first session by its id.
		[Fact]
		public void OpensslClientResumesSessionById()
		{
			var listener = Listen();
			try
			{
				using (var client = new OpensslProcess("s_client -tls1_2 -reconnect -connect 127.0.0.1:" + PortOf(listener)))
				{
					for (int i = 0; i < 6; i++)
					{
						TestTlsSocket server = Accept(listener, MakeCertificate()).Result;
						server.Negotiate();
						server.Close();
					}
					client.WaitFor("Reused, TLSv1.2");
				}
			}
			finally
			{
				listener.Stop();
			}
		}

		// A client offering only suites the server lacks gets handshake_failure.
		[Fact]
		public void ClientWithNoCommonSuiteGetsHandshakeFailure()
		{
			RunClient("-tls1_2 -cipher AES128-CCM", (client, accepted) =>
			{
				TestTlsSocket server = accepted.Result;
				Assert.Throws<TlsException>(() => server.Negotiate());
				client.WaitFor("alert handshake failure");
			});
		}

		// The server asks s_client for a new handshake (HelloRequest, RFC 5746 renegotiation info)
		// and data goes on.
		[Fact]
		public void ServerRenegotiatesWithOpensslClient()
		{
			RunClient("-tls1_2 -msg", (client, accepted) =>
			{
				TestTlsSocket server = Serve(client, accepted, parameters => { });
				server.Renegotiate();
				client.WaitFor("HelloRequest");
				server.Send(Encoding.ASCII.GetBytes("after renegotiation\n"));
				client.WaitFor("after renegotiation");
			});
		}

		// The project's TLS 1.2 client against its server: data both ways, the session resumed by
		// a second connection, and a renegotiation the client starts.
		[Fact]
		public async Task OwnClientNegotiatesResumesAndRenegotiates()
		{
			var listener = Listen();
			try
			{
				TlsSession first = null;
				for (int i = 0; i < 2; i++)
				{
					Task<TestTlsSocket> accepted = Accept(listener, MakeCertificate());
					var tcp = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
					tcp.Connect(IPAddress.Loopback, PortOf(listener));
					var client = new TestTlsSocket(tcp);
					client.Parameters.CommonName = "localhost";
					client.Parameters.Version = TlsVersion.TLS12;
					client.Parameters.CertificateVerifier = new TestCertificateVerifier();
					client.Parameters.Session = first;
					TestTlsSocket server = await accepted;
					Task negotiated = Task.Run(() => server.Negotiate());
					client.Negotiate();
					await negotiated;
					Assert.Equal("TLS 1.2, AES 128-bit GCM, ECDHE", server.Cipher.ToString());
					if (first != null)
					{
						Assert.Same(first, client.Session);
						return;
					}
					first = client.Session;

					client.Send(Encoding.ASCII.GetBytes("client line\n"));
					TlsTests.ReceiveText(server, "client line\n");
					Task<int> received = Task.Run(() => server.Receive(new byte[100]));
					client.Renegotiate();
					client.Send(Encoding.ASCII.GetBytes("x"));
					Assert.Equal(1, await received);
					server.Send(Encoding.ASCII.GetBytes("server line\n"));
					TlsTests.ReceiveText(client, "server line\n");
					client.Close();
					server.Close();
				}
			}
			finally
			{
				listener.Stop();
			}
		}
	}
}
