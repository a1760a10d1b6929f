using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Rebex.Net;
using Xunit;

namespace Networking.Tests
{
	// TlsSocket as a TLS 1.2, 1.1 and 1.0 client against openssl s_server (the later -tls1_2 etc.
	// of the options wins over OpensslServer's -tls1_3).
	public class Tls12Tests
	{
		static TestTlsSocket Connect(int port, TlsVersion version = TlsVersion.TLS12)
		{
			var tcp = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			tcp.Connect(IPAddress.Loopback, port);
			var socket = new TestTlsSocket(tcp);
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
		[Theory]
		[InlineData("ECDHE-RSA-AES256-GCM-SHA384", "TLS 1.2, AES 256-bit GCM, ECDHE")]
		[InlineData("ECDHE-ECDSA-AES128-GCM-SHA256", "TLS 1.2, AES 128-bit GCM, ECDHE")]
		[InlineData("ECDHE-RSA-CHACHA20-POLY1305", "TLS 1.2, Chacha20Poly1305 256-bit GCM, ECDHE")]
		[InlineData("ECDHE-RSA-AES128-SHA256", "TLS 1.2, AES 128-bit CBC, ECDHE")]
		[InlineData("ECDHE-ECDSA-AES256-SHA384", "TLS 1.2, AES 256-bit CBC, ECDHE")]
		[InlineData("ECDHE-RSA-AES128-SHA", "TLS 1.2, AES 128-bit CBC, ECDHE")]
		[InlineData("DHE-RSA-AES128-GCM-SHA256", "TLS 1.2, AES 128-bit GCM, DHE")]
		[InlineData("DHE-RSA-AES256-SHA256", "TLS 1.2, AES 256-bit CBC, DHE")]
		[InlineData("AES256-GCM-SHA384", "TLS 1.2, AES 256-bit GCM, RSA")]
		[InlineData("AES128-SHA", "TLS 1.2, AES 128-bit CBC, RSA")]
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
	}
}
