using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Numerics;
using System.Text;
using draralor;
using Rebex.Security.Cryptography;
using Xunit;

namespace Networking.Tests
{
	public class CoreTests
	{
		static string Hex(byte[] data) => Convert.ToHexString(data).ToLowerInvariant();

		[Theory]
		[InlineData("", "31d6cfe0d16ae931b73c59d7e0c089c0")]
		[InlineData("abc", "a448017aaf21d8525fc10ae87aa6729d")]
		[InlineData("12345678901234567890123456789012345678901234567890123456789012345678901234567890", "e33b4ddc9c38f2199c3e7b164fcc0536")]
		public void MD4HashMatchesRfc1320(string input, string expected)
		{
			using var md4 = new MD4Hash();
			byte[] data = Encoding.ASCII.GetBytes(input);
			// feed in two pieces to cross the block buffer
			md4.Process(data, 0, data.Length / 3);
			md4.Process(data, data.Length / 3, data.Length - data.Length / 3);
			Assert.Equal(expected, Hex(md4.GetHash()));
			md4.Reset();
			md4.Process(data, 0, data.Length);
			Assert.Equal(expected, Hex(md4.GetHash()));
		}

		[Fact]
		public void Base64StreamsRoundTripAFile()
		{
			string path = Path.GetTempFileName();
			try
			{
				File.WriteAllBytes(path, Enumerable.Range(0, 3001).Select(i => (byte)(i * 7)).ToArray());
				var encoded = new MemoryStream();
				using (var file = File.OpenRead(path))
				using (var encoder = new Base64EncodingStream(encoded))
					file.CopyTo(encoder, 1000); // 1000 is no multiple of the 57-byte block
				string text = Encoding.ASCII.GetString(encoded.ToArray());
				Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(path), Base64FormattingOptions.InsertLineBreaks), text.TrimEnd());

				var decoded = new MemoryStream();
				using (var decoder = new Base64DecodingStream(decoded, false, e => e))
				{
					byte[] bytes = encoded.ToArray();
					decoder.Write(bytes, 0, 1001); // split inside a line
					decoder.Write(bytes, 1001, bytes.Length - 1001);
				}
				Assert.Equal(File.ReadAllBytes(path), decoded.ToArray());
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void CompressionStreamSpeaksZlib()
		{
			byte[] data = Enumerable.Range(0, 100000).Select(i => (byte)(i % 251 < 100 ? i % 7 : i * 13)).ToArray();

			var compressed = new MemoryStream();
			using (var compressor = new CompressionStream(compressed, true))
			{
				compressor.Write(data, 0, 40000);
				compressor.Flush();
				compressor.Write(data, 40000, data.Length - 40000);
			}
			var readBack = new MemoryStream();
			using (var zlib = new ZLibStream(new MemoryStream(compressed.ToArray()), System.IO.Compression.CompressionMode.Decompress))
				zlib.CopyTo(readBack);
			Assert.Equal(data, readBack.ToArray());
			Assert.True(compressed.ToArray().Length < data.Length / 2);

			var netCompressed = new MemoryStream();
			using (var zlib = new ZLibStream(netCompressed, CompressionLevel.Optimal, true))
				zlib.Write(data, 0, data.Length);
			var decompressed = new MemoryStream();
			using (var decompressor = new CompressionStream(new MemoryStream(netCompressed.ToArray()), false))
			{
				byte[] buffer = new byte[3000];
				int n;
				while ((n = decompressor.Read(buffer, 0, buffer.Length)) > 0)
					decompressed.Write(buffer, 0, n);
			}
			Assert.Equal(data, decompressed.ToArray());
		}

		[Fact]
		public void ArrayViewSlicesAndJoinsAcrossPieceBoundaries()
		{
			byte[] a = { 0, 1, 2 }, b = { 3, 4 }, c = { 5, 6, 7, 8 };
			var chain = new dzieq<byte>(new dzieq<byte>(a), new dzieq<byte>(b, 0, 2), new dzieq<byte>(c, 1, 3));
			Assert.True(chain.tlnye);
			Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 6, 7, 8 }, chain.tqjbi());
			Assert.Equal(8, chain.pgxxk);

			// a slice that starts at the last byte of one piece and ends at the first of another
			Assert.Equal(new byte[] { 2, 3, 4, 6 }, chain.vwwze(2, 4).tqjbi());
			Assert.Equal(new byte[] { 3, 4 }, chain.vwwze(3, 2).tqjbi());
			Assert.False(chain.vwwze(3, 2).tlnye); // inside one piece: a plain view
			Assert.Equal(new byte[] { 8 }, chain.dxmwr(7).tqjbi());
			Assert.True(chain.dxmwr(8).hgfpu);
			Assert.True(chain.vwwze(5, 0).hgfpu);
			Assert.ThrowsAny<ArgumentException>(() => chain.vwwze(6, 3)); // past the end
			Assert.Equal(new[] { 2, 2, 1 }, chain.vwwze(1, 5).eevpt.Select(v => v.pgxxk));

			// adjacent views of one array collapse into one piece
			byte[] whole = { 9, 8, 7, 6 };
			var joined = new dzieq<byte>(whole, 0, 2).nfwub(new dzieq<byte>(whole, 2, 2));
			Assert.False(joined.tlnye);
			Assert.Same(whole, joined.dxivr());
			// also where the first piece starts past the array's start
			Assert.Equal(new byte[] { 8, 7 }, new dzieq<byte>(new dzieq<byte>(whole, 1, 2)).tqjbi());
			var shifted = new dzieq<byte>(whole, 1, 1).nfwub(new dzieq<byte>(whole, 2, 2));
			Assert.False(shifted.tlnye);
			Assert.Equal(new byte[] { 8, 7, 6 }, shifted.tqjbi());

			// copying into a chained target writes through to every piece
			var target = new dzieq<byte>(new dzieq<byte>(new byte[2]), new dzieq<byte>(new byte[3]));
			chain.vwwze(1, 5).nfxdp(target);
			Assert.Equal(new byte[] { 1, 2, 3, 4, 6 }, target.tqjbi());
			Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 6, 7, 8, 5 }, chain.pblcs(dzieq<byte>.pklaw).nfwub(new byte[] { 5 }).tqjbi());
		}

		// A writer's fault reaches the caller of WriteToAsync, and nothing is consumed.
		[Fact]
		public async System.Threading.Tasks.Task GrowingBufferWriteToAsyncPassesTheWritersFault()
		{
			var buffer = new GrowingBuffer<byte>(16);
			buffer.Produce(3);
			await Assert.ThrowsAsync<IOException>(() => buffer.WriteToAsync(segment => System.Threading.Tasks.Task.FromException<int>(new IOException())));
			Assert.Equal(3, buffer.Count);
		}

		// An operation disposed while it runs still completes and calls back.
		[Fact]
		public void AsyncOperationDisposedWhileRunningCallsBack()
		{
			using var release = new System.Threading.ManualResetEventSlim();
			using var calledBack = new System.Threading.ManualResetEventSlim();
			Func<int> work = () => { release.Wait(); return 1; };
			var operation = new ammef("Work", work, result => calledBack.Set(), null);
			operation.qpagj();
			operation.Dispose();
			release.Set();
			Assert.True(calledBack.Wait(10000));
		}

		[Fact]
		public async System.Threading.Tasks.Task AsyncSocketChannelCarriesDataAndShutdown()
		{
			using var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			var client = new System.Net.Sockets.Socket(System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
			await client.ConnectAsync((System.Net.IPEndPoint)listener.LocalEndpoint);
			var server = await listener.AcceptSocketAsync();
			var sender = new nypdx(client);
			var receiver = new nypdx(server);

			byte[] data = Enumerable.Range(0, 200000).Select(i => (byte)i).ToArray();
			var write = sender.WriteAllAsync(new dzieq<byte>(data));
			var received = new dzieq<byte>(new byte[data.Length]);
			await receiver.ReadExactAsync(received);
			await write;
			Assert.Equal(data, received.tqjbi());

			await sender.vuqgd(); // shutdown of the send side: the peer reads the end of the stream
			Assert.Equal(0, await receiver.cfpiw(new ArraySegment<byte>(new byte[10])));
			await Assert.ThrowsAnyAsync<InvalidOperationException>(() => sender.yvkux(new ArraySegment<byte>(data, 0, 1)));

			sender.Dispose();
			receiver.Dispose();
			Exception closed = Record.Exception(() => { receiver.cfpiw(new ArraySegment<byte>(new byte[10])); }); // thrown at the call
			Assert.IsType<ObjectDisposedException>(closed);
		}

		[Fact]
		public void RateLimitedStreamKeepsTheWriteLimit()
		{
			var inner = new MemoryStream();
			byte[] data = Enumerable.Range(0, 48 * 1024).Select(i => (byte)(i * 3)).ToArray();
			var watch = System.Diagnostics.Stopwatch.StartNew();
			using (var limited = new RateLimitedStream(inner) { WriteLimit = 64 }) // 64 KB/s, 16 KB blocks
				limited.Write(data, 0, data.Length);
			watch.Stop();
			Assert.Equal(data, inner.ToArray());
			Assert.InRange(watch.ElapsedMilliseconds, 400, 5000); // three blocks: the 2nd and 3rd wait 250 ms each
		}

		static BigInteger ToBig(uint[] words) =>
			new BigInteger(words.SelectMany(BitConverter.GetBytes).Concat(new byte[] { 0 }).ToArray());

		[Fact]
		public void BigNumberArithmeticMatchesBigInteger()
		{
			uint[] left = { 0xFFFFFFFF, 0xFFFFFFFF, 0x12345678 };
			uint[] right = { 0xFFFFFFFF, 0x9ABCDEF0 };
			uint[] product = new uint[left.Length + right.Length];
			BigNumberMultiplication.Multiply(left, right, product);
			Assert.Equal(ToBig(left) * ToBig(right), ToBig(product));

			uint[] sum = { 0xFFFFFFFF, 0xFFFFFFFF, 0 };
			BigNumberAddition.AddAssign(sum, new uint[] { 1, 0, 0 });
			Assert.Equal(new uint[] { 0, 0, 1 }, sum);
		}

		[Theory]
		[InlineData(new uint[] { 0x89ABCDEF, 0x01234567, 0xFFFFFFFF, 0x7FFFFFFF }, new uint[] { 0xFFFFFFFF, 0x00000001 })]
		[InlineData(new uint[] { 0, 0, 0x80000000 }, new uint[] { 1, 0x80000000 })]
		[InlineData(new uint[] { 0xDEADBEEF, 0x12345678 }, new uint[] { 0x10001 })]
		// The trial quotient overshoots on a lower word, so the add-back step runs there.
		[InlineData(new uint[] { 0, 0, 0, 0x7FFFFFFF }, new uint[] { 1, 0, 0x80000000 })]
		public void BigNumberDivisionGivesQuotientAndRemainder(uint[] numerator, uint[] denominator)
		{
			BigInteger expectedQuotient = BigInteger.DivRem(ToBig(numerator), ToBig(denominator), out BigInteger expectedRemainder);
			uint[] num = (uint[])numerator.Clone();
			int lenNum = num.Length;
			uint[] quot = new uint[num.Length];
			BigNumberDivision.Divide(num, ref lenNum, denominator, denominator.Length, quot, out int lenQuot);
			Assert.Equal(expectedQuotient, ToBig(quot.Take(lenQuot).ToArray()));
			Assert.Equal(expectedRemainder, ToBig(num.Take(lenNum).ToArray()));
		}
	}
}
