using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Rebex.Net;
using Xunit;

namespace Networking.Tests
{
	public class SocksServerTests
	{
		static SocksServer StartServer(SocksServerConfiguration configuration)
		{
			var server = new SocksServer(new IPEndPoint(IPAddress.Loopback, 0), configuration);
			server.Start();
			return server;
		}

		static ProxySocket ClientOf(SocksServer server, string userName = null, string password = null)
		{
			var proxy = new Proxy(ProxyType.Socks5, "127.0.0.1", ((IPEndPoint)server.LocalEndPoint).Port) { UserName = userName, Password = password };
			return new ProxySocket(proxy) { Timeout = 10000 };
		}

		// Sends the text on one socket and reads it back on the other.
		static void AssertPasses(ISocket from, ISocket to, string text)
		{
			byte[] data = Encoding.ASCII.GetBytes(text);
			from.Send(data, 0, data.Length, SocketFlags.None);
			var buffer = new byte[data.Length];
			int received = 0;
			while (received < buffer.Length)
			{
				int n = to.Receive(buffer, received, buffer.Length - received, SocketFlags.None);
				Assert.NotEqual(0, n);
				received += n;
			}
			Assert.Equal(text, Encoding.ASCII.GetString(buffer));
		}

		[Theory]
		[InlineData("127.0.0.1")]
		[InlineData("localhost")]
		public void ConnectRelaysDataBothWays(string host)
		{
			using (SocksServer server = StartServer(new SocksServerConfiguration()))
			using (ProxySocket socket = ClientOf(server))
			{
				socket.Connect(host, ProxyTests.StartEchoServer());
				AssertPasses(socket, socket, "ping through the SOCKS server");
				AssertPasses(socket, socket, "and once more");
			}
		}

		[Fact]
		public void LoginWithCredentialsChecksThem()
		{
			var configuration = new SocksServerConfiguration { UserCredentialsValidationCallback = (user, password) => Task.FromResult(user == "tester" && password == "secret") };
			using (SocksServer server = StartServer(configuration))
			{
				using (ProxySocket socket = ClientOf(server, "tester", "secret"))
				{
					socket.Connect("127.0.0.1", ProxyTests.StartEchoServer());
					AssertPasses(socket, socket, "logged in");
				}

				var wrong = Assert.Throws<ProxySocketException>(() => ClientOf(server, "tester", "wrong").Connect("127.0.0.1", ProxyTests.FreePort()));
				Assert.Equal("Authentication failed.", wrong.Message);
				var none = Assert.Throws<ProxySocketException>(() => ClientOf(server).Connect("127.0.0.1", ProxyTests.FreePort()));
				Assert.Equal("No acceptable authentication method found.", none.Message);
			}
		}

		[Fact]
		public void BindAcceptsOneConnectionAndRelaysIt()
		{
			using (SocksServer server = StartServer(new SocksServerConfiguration { BindEnabled = true }))
			using (var control = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
			using (ProxySocket socket = ClientOf(server))
			{
				control.Connect(server.LocalEndPoint);
				EndPoint listening = socket.Listen(new ProxySocket(control));
				using (var peer = new ProxySocket())
				{
					peer.Connect(listening);
					Assert.Same(socket, socket.Accept());
					Assert.Equal(peer.LocalEndPoint, socket.RemoteEndPoint);
					AssertPasses(socket, peer, "to the peer");
					AssertPasses(peer, socket, "to the client");
				}
			}
		}

		[Fact]
		public void BindIsRefusedUnlessEnabled()
		{
			using (SocksServer server = StartServer(new SocksServerConfiguration()))
			using (var control = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
			{
				control.Connect(server.LocalEndPoint);
				var refused = Assert.Throws<ProxySocketException>(() => ClientOf(server).Listen(new ProxySocket(control)));
				Assert.Equal("Command not supported.", refused.Message);
			}
		}

		[Fact]
		public void RefusedConnectionGivesFailureReply()
		{
			using (SocksServer server = StartServer(new SocksServerConfiguration()))
			{
				var refused = Assert.Throws<ProxySocketException>(() => ClientOf(server).Connect("127.0.0.1", ProxyTests.FreePort()));
				Assert.Equal("General server failure.", refused.Message);
			}
		}

		[Fact]
		public void UnknownAddressTypeIsRefusedAndOtherVersionsAreDropped()
		{
			using (SocksServer server = StartServer(new SocksServerConfiguration()))
			{
				using (var client = new TcpClient())
				{
					client.Connect((IPEndPoint)server.LocalEndPoint);
					NetworkStream stream = client.GetStream();
					stream.ReadTimeout = 10000;
					stream.Write(new byte[] { 5, 1, 0 });
					var reply = new byte[2];
					stream.ReadExactly(reply);
					Assert.Equal(new byte[] { 5, 0 }, reply);
					stream.Write(new byte[] { 5, 1, 0, 2, 127, 0, 0, 1, 0, 80 });
					reply = new byte[10];
					stream.ReadExactly(reply);
					Assert.Equal(new byte[] { 5, 8, 0, 1, 0, 0, 0, 0, 0, 0 }, reply);
				}

				// a SOCKS4 request: the session ends and closes the connection without a reply
				var socks4 = new Proxy(ProxyType.Socks4, "127.0.0.1", ((IPEndPoint)server.LocalEndPoint).Port);
				Assert.Throws<ProxySocketException>(() => new ProxySocket(socks4) { Timeout = 10000 }.Connect("127.0.0.1", ProxyTests.FreePort()));
			}
		}
	}
}
