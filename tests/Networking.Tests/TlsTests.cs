using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net;
using System.Security.Cryptography;
using System.Text;
using draralor;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;
using Xunit.Abstractions;

namespace Networking.Tests
{
	// openssl s_server -tls1_3 (unless the options name a version) on 127.0.0.1 with a self-signed certificate made here; with -rev it
	// sends back each line reversed, else it prints what it reads and sends the lines written to it.
	public sealed class OpensslServer : OpensslProcess
	{
		public readonly int Port;

		public OpensslServer(string options)
			: this(Directory.CreateTempSubdirectory("tls").FullName, ProxyTests.FreePort(), options)
		{
		}

		OpensslServer(string dir, int port, string options)
			: base(Arguments(dir, port, options))
		{
			Port = port;
			for (int i = 0; i < 100; i++)
			{
				try
				{
					using (new TcpClient("127.0.0.1", Port))
						return;
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			throw new InvalidOperationException("openssl s_server did not start.");
		}

		// Makes the certificate, then gives the server's command line.
		static string Arguments(string dir, int port, string options)
		{
			Process.Start("openssl", "req -x509 -newkey rsa:2048 -nodes -subj /CN=localhost -days 1 -keyout " + dir + "/key.pem -out " + dir + "/cert.pem").WaitForExit();
			return "s_server " + (options.Contains("-tls1") ? "" : "-tls1_3 ") + "-accept 127.0.0.1:" + port + " -cert " + dir + "/cert.pem -key " + dir + "/key.pem " + options;
		}
	}

	// An openssl command whose output is collected and whose stdin the test types on.
	public class OpensslProcess : IDisposable
	{
		readonly Process process;
		readonly StringBuilder output = new StringBuilder();

		public OpensslProcess(string arguments)
		{
			process = new Process { StartInfo = new ProcessStartInfo("openssl", arguments) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true } };
			process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
			process.ErrorDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
			process.Start();
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
		}

		// Types a line on the process's stdin.
		public void Type(string line)
		{
			process.StandardInput.WriteLine(line);
			process.StandardInput.Flush();
		}

		// Waits until the process has printed the text (the given number of times).
		public void WaitFor(string text, int times = 1)
		{
			for (int i = 0; i < 100; i++)
			{
				lock (output)
					if (output.ToString().Split(text).Length > times)
						return;
				Thread.Sleep(100);
			}
			lock (output)
				throw new TimeoutException("openssl did not print '" + text + "':\n" + output);
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}

	// .NET's SslStream as a TLS 1.3 server on 127.0.0.1 with a self-signed certificate made here; it
	// reads the given number of bytes and sends them back reversed, then closes with close_notify.
	public sealed class SslStreamServer : IDisposable
	{
		public readonly int Port;
		public readonly Task Served;
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

		public SslStreamServer(int length)
		{
			X509Certificate2 certificate;
			using (var key = RSA.Create(2048))
				certificate = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Served = Task.Run(async () =>
			{
				using (var client = await listener.AcceptTcpClientAsync())
				using (var stream = new SslStream(client.GetStream()))
				{
					await stream.AuthenticateAsServerAsync(new SslServerAuthenticationOptions { ServerCertificate = certificate, EnabledSslProtocols = SslProtocols.Tls13 });
					byte[] data = new byte[length];
					await stream.ReadExactlyAsync(data);
					Array.Reverse(data);
					await stream.WriteAsync(data);
					await stream.ShutdownAsync();
				}
			});
		}

		public void Dispose()
		{
			listener.Stop();
		}
	}

	// Negotiate's own path after the licence check vsbqj, which stays in force for every other socket.
	class TestTlsSocket : TlsSocket
	{
		public TestTlsSocket(Socket socket) : base(socket) { }

		internal override void vsbqj() { }
	}

	// Accepts the chain whose leaf is the server's test certificate.
	class TestCertificateVerifier : ICertificateVerifier
	{
		public TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, Rebex.Security.Certificates.CertificateChain certificateChain)
		{
			return certificateChain.LeafCertificate.GetSubjectName() == "CN=localhost" && commonName == "localhost" ? TlsCertificateAcceptance.Accept : TlsCertificateAcceptance.Bad;
		}
	}

	public class TlsTests
	{
		readonly ITestOutputHelper output;

		public TlsTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		// A client for the server's test certificate (trusted unless said otherwise).
		internal static TestTlsSocket Connect(int port, bool trusted = true)
		{
			var tcp = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			tcp.Connect(IPAddress.Loopback, port);
			var socket = new TestTlsSocket(tcp);
			socket.Parameters.CommonName = "localhost";
			if (trusted)
				socket.Parameters.CertificateVerifier = new TestCertificateVerifier();
			return socket;
		}

		[Fact]
		public void UntrustedServerCertificateIsRefused()
		{
			using (var server = new OpensslServer("-rev"))
			{
				var socket = Connect(server.Port, false);
				var error = Assert.Throws<TlsException>(() => socket.Negotiate());
				Assert.Contains("UnknownAuthority", error.Message);
			}
		}

		// Sends a line to openssl s_server -rev and reads it back reversed.
		static void ExchangeLine(TlsSocket socket)
		{
			string line = string.Concat(Enumerable.Range(0, 60).Select(i => (char)('a' + i % 26)));
			Assert.Equal(line.Length + 1, socket.Send(Encoding.ASCII.GetBytes(line + "\n")));
			ReceiveText(socket, new string(line.Reverse().ToArray()) + "\n");
		}

		// Reads until the text has come.
		internal static void ReceiveText(TlsSocket socket, string text)
		{
			var received = new StringBuilder();
			byte[] buffer = new byte[65536];
			while (received.Length < text.Length)
			{
				int n = socket.Receive(buffer);
				Assert.True(n > 0);
				received.Append(Encoding.ASCII.GetString(buffer, 0, n));
			}
			Assert.Equal(text, received.ToString());
		}

		// Each TLS 1.3 suite the engine offers (with the cipher it reports) with each group it makes key shares for.
		public static TheoryData<string, string, string> SuitesAndGroups()
		{
			var data = new TheoryData<string, string, string>();
			foreach (string group in new[] { "P-256", "P-384", "P-521", "X25519" })
			{
				data.Add("TLS_AES_128_GCM_SHA256", group, "AES 128-bit GCM");
				data.Add("TLS_AES_256_GCM_SHA384", group, "AES 256-bit GCM");
				data.Add("TLS_CHACHA20_POLY1305_SHA256", group, "Chacha20Poly1305 256-bit GCM");
			}
			return data;
		}

		[Theory]
		[MemberData(nameof(SuitesAndGroups))]
		public void NegotiatesEachSuiteAndGroupWithOpenssl(string suite, string group, string cipher)
		{
			using (var server = new OpensslServer("-rev -ciphersuites " + suite + " -groups " + group))
			{
				var socket = Connect(server.Port);
				socket.Negotiate();
				Assert.Equal("TLS 1.3, " + cipher + ", ECDHE", socket.Cipher.ToString());
				ExchangeLine(socket);
			}
		}

		[Fact]
		public void HelloRetryRequestForAGroupWithoutAFirstKeyShareIsAnswered()
		{
			// The client offers ffdhe2048 without a key share in its first ClientHello.
			using (var server = new OpensslServer("-rev -groups ffdhe2048"))
			{
				var socket = Connect(server.Port);
				socket.Negotiate();
				ExchangeLine(socket);
			}
		}

		// A client without a certificate answers the server's request with an empty Certificate:
		// s_server -verify asks for one and goes on; -Verify requires one, and its alert after the
		// handshake fails the client's next read, named.
		[Fact]
		public void ClientWithoutCertificateAnswersACertificateRequest()
		{
			using (var server = new OpensslServer("-verify 1 -rev"))
			{
				var socket = Connect(server.Port);
				socket.Negotiate();
				ExchangeLine(socket);
			}
			using (var server = new OpensslServer("-Verify 1 -rev"))
			{
				var socket = Connect(server.Port);
				socket.Negotiate();
				var error = Assert.ThrowsAny<TlsException>(() => socket.Receive(new byte[100]));
				Assert.Contains("CertificateRequired", error.Message);
			}
		}

		// A peer that answers the ClientHello with a fatal alert (illegal_parameter) and then only
		// reads: the alert names the failure, and a Send after it fails and sends nothing.
		[Fact]
		public void RefusedNegotiationNamesTheAlertAndSendsNothingAfter()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				Task<int> peer = Task.Run(() =>
				{
					using (Socket raw = listener.AcceptSocket())
					{
						byte[] buffer = new byte[65536];
						raw.Receive(buffer);
						raw.Send(new byte[] { 21, 3, 3, 0, 2, 2, 47 });
						raw.Shutdown(SocketShutdown.Send);
						raw.ReceiveTimeout = 2000;
						int received = 0, n;
						try
						{
							while ((n = raw.Receive(buffer)) > 0)
								received += n;
						}
						catch (SocketException)
						{
						}
						return received;
					}
				});
				var socket = Connect(((IPEndPoint)listener.LocalEndpoint).Port);
				Assert.Equal("Handshake failed due to: IllegalParameter", Assert.Throws<TlsException>(() => socket.Negotiate()).Message);
				Assert.ThrowsAny<TlsException>(() => socket.Send(Encoding.ASCII.GetBytes("secret text")));
				Assert.Equal(0, peer.Result);
			}
			finally
			{
				listener.Stop();
			}
		}

		// Shutdown sends close_notify; so does Close without Shutdown, and it returns once the
		// peer has answered with its own.
		[Fact]
		public void ShutdownAndCloseSendCloseNotify()
		{
			using (var server = new OpensslServer("-rev"))
			{
				var socket = Connect(server.Port);
				socket.Negotiate();
				ExchangeLine(socket);
				socket.Shutdown(SocketShutdown.Both);
				server.WaitFor("CONNECTION CLOSED");
				socket.Close();

				socket = Connect(server.Port);
				socket.Negotiate();
				ExchangeLine(socket);
				var watch = Stopwatch.StartNew();
				socket.Close();
				Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10));
			}
		}

		[Fact]
		public async Task NegotiatesExchangesAndShutsDownAsynchronously()
		{
			using (var server = new OpensslServer("-rev"))
			{
				var socket = Connect(server.Port);
				await socket.NegotiateAsync();
				byte[] line = Encoding.ASCII.GetBytes("abcdef\n");
				Assert.Equal(line.Length, await socket.SendAsync(new ArraySegment<byte>(line)));
				var received = new MemoryStream();
				byte[] buffer = new byte[100];
				while (received.Length < line.Length)
				{
					int n = await socket.ReceiveAsync(new ArraySegment<byte>(buffer));
					Assert.True(n > 0);
					received.Write(buffer, 0, n);
				}
				Assert.Equal("fedcba\n", Encoding.ASCII.GetString(received.ToArray()));
				await socket.ShutdownAsync();
				server.WaitFor("CONNECTION CLOSED");
			}
		}

		[Fact]
		public void KeyUpdateFromTheServerIsAnswered()
		{
			using (var server = new OpensslServer(""))
			{
				var socket = Connect(server.Port);
				socket.Negotiate();
				server.WaitFor("CIPHER is");
				// "K": a KeyUpdate that asks the client to update its keys too.
				server.Type("K");
				server.WaitFor("SSL_do_handshake -> 1");
				server.Type("after the update");
				ReceiveText(socket, "after the update\n");
				socket.Send(Encoding.ASCII.GetBytes("client reply\n"));
				server.WaitFor("client reply");
			}
		}

		// A second connection given the first one's Session (its ticket) is resumed.
		[Fact]
		public void SessionOfAnEarlierConnectionIsResumed()
		{
			using (var server = new OpensslServer(""))
			{
				var first = Connect(server.Port);
				first.Negotiate();
				server.WaitFor("CIPHER is");
				// The tickets come after the handshake; a read takes them in.
				server.Type("first");
				ReceiveText(first, "first\n");
				TlsSession session = first.Session;
				first.Close();

				var second = Connect(server.Port);
				second.Parameters.Session = session;
				second.Negotiate();
				server.WaitFor("Reused session-id");
			}
		}

		// With a debug level set, the debug event (FTP's TlsDebug) reports the data sent and received.
		[Fact]
		public void DebugEventReportsTheDataSentAndReceived()
		{
			using (var server = new OpensslServer("-rev"))
			{
				var socket = Connect(server.Port);
				var reported = new StringBuilder();
				socket.vzgkr += (sender, e) => reported.Append(Encoding.ASCII.GetString(e.GetRawData()));
#pragma warning disable 618
				socket.DebugLevel = TlsDebugLevel.Important;
#pragma warning restore 618
				socket.Negotiate();
				socket.Send(Encoding.ASCII.GetBytes("abc\n"));
				ReceiveText(socket, "cba\n");
				Assert.Equal("abc\ncba\n", reported.ToString());
			}
		}

		// What a record brought and a read left is Available, and Poll finds it.
		[Fact]
		public void DecryptedDataLeftUnreadIsAvailable()
		{
			using (var server = new OpensslServer(""))
			{
				var socket = Connect(server.Port);
				socket.Negotiate();
				server.WaitFor("CIPHER is");
				// a record that comes while Poll waits ends the wait (the channel's own receive,
				// which reads the server's tickets, takes it off the socket)
				Task.Run(() => { Thread.Sleep(500); server.Type("hello world"); });
				var watch = Stopwatch.StartNew();
				Assert.True(socket.Poll(3000000, SocketSelectMode.SelectRead));
				Assert.True(watch.ElapsedMilliseconds < 2000, watch.ElapsedMilliseconds + " ms");
				byte[] buffer = new byte[5];
				Assert.Equal(5, socket.Receive(buffer));
				Assert.Equal(7, socket.Available);
				Assert.True(socket.Poll(0, SocketSelectMode.SelectRead));
				ReceiveText(socket, " world\n");
				Assert.Equal(0, socket.Available);
				Assert.False(socket.Poll(0, SocketSelectMode.SelectRead));
			}
		}

		[Fact]
		public void ExchangesDataLargerThanOneRecordWithSslStream()
		{
			const int length = 100000;
			using (var server = new SslStreamServer(length))
			{
				var socket = Connect(server.Port);
				socket.Negotiate();
				byte[] data = new byte[length];
				new Random(1).NextBytes(data);
				int sent = 0;
				while (sent < length)
					sent += socket.Send(data, sent, length - sent);
				byte[] received = new byte[length];
				int count = 0;
				while (count < length)
				{
					int n = socket.Receive(received, count, length - count);
					Assert.True(n > 0);
					count += n;
				}
				Array.Reverse(data);
				Assert.Equal(data, received);
				Assert.Equal(TlsProtocol.TLS13, socket.Cipher.Protocol);
				Assert.NotNull(socket.Session);
				Assert.Equal("CN=localhost", socket.ServerCertificate.LeafCertificate.GetSubjectName());
				// The server's close_notify ends the stream.
				Assert.Equal(0, socket.Receive(received));
				Assert.True(server.Served.Wait(10000));
			}
		}

		static byte[] Bytes(string hex) => Convert.FromHexString(hex);

		// RFC 8448 section 3 (simple 1-RTT handshake): the client's X25519 key and the server's key share.
		const string ClientPrivateKey = "49af42ba7f7994852d713ef2784bcbcaa7911de26adc5642cb634540e7ea5005";
		const string ServerPublicKey = "c9828876112095fe66762bdbf7c672e156d6cc253b833df1dd69b1b04e751f0f";

		static byte[] ExpandLabel(byte[] secret, string label, byte[] context, int length)
		{
			byte[] full = Encoding.ASCII.GetBytes("tls13 " + label);
			byte[] info = new byte[] { (byte)(length >> 8), (byte)length, (byte)full.Length }.Concat(full).Concat(new[] { (byte)context.Length }).Concat(context).ToArray();
			return HKDF.Expand(HashAlgorithmName.SHA256, secret, length, info);
		}

		[Fact]
		public void KeyScheduleDerivesTheRfc8448HandshakeSecretsAndRecordKeys()
		{
			var key = new PrivateKeyInfo();
			key.ldnyr(Bytes("302e020100300506032b656e04220420" + ClientPrivateKey), null);
			var algorithm = new AsymmetricKeyAlgorithm();
			algorithm.ImportKey(key);
			var keyShare = new dacrg(AsymmetricKeyAlgorithmId.ECDH, jjgzg.fxdua(algorithm), Bytes(ServerPublicKey));

			var hashes = new iyldm();
			var schedule = new sqlri(new jcckl(), new rbinn(), hashes, new hqtgm());
			fgycu transcript = hashes.svgwp(mnahm.fjxxm);
			tterw early = schedule.gymzl(exokn.aixxt, new ciqvx(new byte[32]), transcript);
			Assert.Equal("33ad0a1c607ec03b09e6cd9893680ce210adf300aa1f2660e1b22e10f170f92a", Convert.ToHexString(early.imypp.hwfvw.rosxo.dxivr()).ToLowerInvariant());

			byte[] messages = Encoding.ASCII.GetBytes("ClientHello and ServerHello");
			transcript.krdwf(messages);
			tterw handshake = schedule.jgvpy(early, transcript, jjgzg.fxdua(keyShare), hyeyu.ceivw, mnahm.fjxxm);
			byte[] handshakeSecret = handshake.imypp.hwfvw.rosxo.dxivr();
			Assert.Equal("1dc826e93606aa6fdc0aadc12f741b01046aa6b99f691ed221a9f0ca043fbeac", Convert.ToHexString(handshakeSecret).ToLowerInvariant());

			// The server's handshake record, protected as RFC 8446 5.2 prescribes, opens with the
			// client's decryptor.
			byte[] serverSecret = ExpandLabel(handshakeSecret, "s hs traffic", SHA256.HashData(messages), 32);
			byte[] serverKey = ExpandLabel(serverSecret, "key", new byte[0], 16);
			byte[] serverIv = ExpandLabel(serverSecret, "iv", new byte[0], 12);
			byte[] header = { 23, 3, 3, 0, 22 };
			byte[] inner = Encoding.ASCII.GetBytes("encrypted\u0016");
			byte[] sealedRecord = new byte[inner.Length + 16];
			using (var aes = new AesGcm(serverKey, 16))
				aes.Encrypt(serverIv, inner, sealedRecord.AsSpan(0, inner.Length), sealedRecord.AsSpan(inner.Length), header);

			glagu decryptor = handshake.bqzwd.rfcmq();
			decryptor.Attach(new irmfi(header));
			byte[] output = new byte[inner.Length];
			Assert.Equal(inner.Length, decryptor.Process(sealedRecord, output));
			Assert.Equal(inner, output);

			// The next record uses the next sequence number, so a replayed record is refused.
			decryptor.Attach(new irmfi(header));
			Assert.ThrowsAny<CryptographicException>(() => decryptor.Process(sealedRecord, output));
		}

		// An SslStream server of the given version on 127.0.0.1 that runs the body on its one connection.
		static int Serve(SslProtocols protocol, Func<SslStream, TcpClient, Task> body)
		{
			var certificate = TlsServerTests.MakeCertificate();
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Task.Run(async () =>
			{
				using (var client = await listener.AcceptTcpClientAsync())
				using (var stream = new SslStream(client.GetStream()))
				{
					await stream.AuthenticateAsServerAsync(new SslServerAuthenticationOptions { ServerCertificate = certificate, EnabledSslProtocols = protocol });
					await body(stream, client);
				}
				listener.Stop();
			});
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		// Two records that came in one read of the socket: the second is still readable after the
		// first was received, though the socket itself holds nothing.
		[Theory]
		[InlineData(SslProtocols.Tls12)]
		[InlineData(SslProtocols.Tls13)]
		public void PollSeesARecordTheTransportHasReadAlready(SslProtocols protocol)
		{
			int port = Serve(protocol, async (stream, client) =>
			{
				await stream.WriteAsync(Encoding.ASCII.GetBytes("a\n"));
				await Task.Delay(300);
				await stream.WriteAsync(Encoding.ASCII.GetBytes("b\n"));
				await stream.WriteAsync(Encoding.ASCII.GetBytes("c\n"));
				await stream.ReadAsync(new byte[1]);
			});
			var socket = Connect(port);
			socket.Negotiate();
			ReceiveText(socket, "a\n");
			Thread.Sleep(600);
			ReceiveText(socket, "b\n");
			Assert.True(socket.Poll(0, SocketSelectMode.SelectRead));
			ReceiveText(socket, "c\n");
			Assert.False(socket.Poll(100000, SocketSelectMode.SelectRead));
			socket.Close();
		}

		// Close returns at once, not after the time limit, once the peer has closed: it sent its
		// close_notify first (and we answered), it ended its stream first, it ends the stream after
		// our close_notify, it sends on until our close_notify (as an FTP server whose download is
		// aborted), or it resets the connection.
		[Theory]
		[InlineData(SslProtocols.Tls12, "close_notify")]
		[InlineData(SslProtocols.Tls13, "close_notify")]
		[InlineData(SslProtocols.Tls13, "end first")]
		[InlineData(SslProtocols.Tls13, "end")]
		[InlineData(SslProtocols.Tls13, "sends on")]
		[InlineData(SslProtocols.Tls12, "reset")]
		[InlineData(SslProtocols.Tls13, "reset")]
		public void CloseReturnsOnceThePeerHasClosed(SslProtocols protocol, string peer)
		{
			int port = Serve(protocol, async (stream, client) =>
			{
				await stream.WriteAsync(Encoding.ASCII.GetBytes("a\n"));
				if (peer == "reset")
				{
					// once the client has read the record
					await stream.ReadAsync(new byte[1]);
					client.Client.LingerState = new LingerOption(true, 0);
					client.Client.Close();
					return;
				}
				if (peer == "close_notify")
					await stream.ShutdownAsync();
				var reading = peer == "end first" ? Task.FromResult(0) : stream.ReadAsync(new byte[1]).AsTask();
				while (peer == "sends on" && !reading.IsCompleted)
					await stream.WriteAsync(new byte[16384]);
				await reading;
				client.Client.Shutdown(SocketShutdown.Send);
				await Task.Delay(5000);
			});
			var socket = Connect(port);
			socket.Timeout = 20000;
			socket.Negotiate();
			ReceiveText(socket, "a\n");
			if (peer == "close_notify" || peer == "end first")
			{
				// a receive after the one that read the peer's close ends at once too
				Assert.Equal(0, socket.Receive(new byte[10]));
				var receiving = Stopwatch.StartNew();
				Assert.Equal(0, socket.Receive(new byte[10]));
				Assert.True(receiving.ElapsedMilliseconds < 500, receiving.ElapsedMilliseconds + " ms");
			}
			if (peer == "reset")
			{
				socket.Send(new byte[1]);
				Thread.Sleep(300);
			}
			var watch = Stopwatch.StartNew();
			socket.Close();
			Assert.True(watch.ElapsedMilliseconds < 500, watch.ElapsedMilliseconds + " ms");
		}

	}
}
