using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Rebex.Net;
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
			var listener = Listen();
			try
			{
				Task<TestTlsSocket> accepted = Accept(listener, MakeCertificate());
				using (var client = new OpensslProcess("s_client -tls1_2 -connect 127.0.0.1:" + PortOf(listener)))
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
				}
			}
			finally
			{
				listener.Stop();
			}
		}
	}
}
