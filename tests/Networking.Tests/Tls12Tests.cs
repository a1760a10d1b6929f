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
				string line = string.Concat(Enumerable.Range(0, 20000).Select(i => (char)('a' + i % 26))) + "$";
				socket.Send(Encoding.ASCII.GetBytes(line + "\n"));
				server.WaitFor(line.Substring(line.Length - 50));
				server.Type(line);
				TlsTests.ReceiveText(socket, line + "\n");
			}
		}
	}
}
