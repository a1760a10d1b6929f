using draralor;
using Rebex.Net;
using Xunit;

namespace Networking.Tests
{
	public class TlsRecordTests
	{
		// Opens a protected record by dropping its 16-byte tag, so that the record reader's checks
		// on the decrypted content are reached without keys.
		sealed class TagDroppingDecryptor : glagu
		{
			public rkfqv State => new rkfqv(16);
			public void Attach(irmfi owner) { }
			public int Process(dzieq<byte> input, dzieq<byte> output)
			{
				input.vwwze(0, input.pgxxk - 16).nfxdp(output);
				return input.pgxxk - 16;
			}
			public estfw Complete() => null;
			public void Dispose() { }
		}

		static mmylx<hutcq> Read(byte type, byte[] content, glagu decryptor, int trailing = 0)
		{
			byte[] record = new byte[5 + content.Length + trailing];
			record[0] = type;
			record[1] = 3;
			record[2] = 3;
			record[3] = (byte)(content.Length >> 8);
			record[4] = (byte)content.Length;
			content.CopyTo(record, 5);
			var reader = new gdhgk(uduht.uonkx);
			return reader.wzjox(record, deqwe<emmst>.pmvke, decryptor == null ? deqwe<glagu>.pmvke : jjgzg.fxdua(decryptor), euqhz.mdqtt);
		}

		static jlldc Refusal(byte type, byte[] content, glagu decryptor = null)
		{
			mmylx<hutcq> result = Read(type, content, decryptor);
			Assert.True(result.nzijp);
			return result.iausw.rllrq.rfcmq().xlloi;
		}

		[Fact]
		public void RecordReaderRefusesMalformedRecords()
		{
			// An unknown outer content type and an empty handshake record are unexpected messages.
			Assert.Equal(jlldc.itkhv, Refusal(99, new byte[1]));
			Assert.Equal(jlldc.itkhv, Refusal(22, new byte[0]));
			// Content over 2^14 bytes, and decrypted content over 2^14 + 1 bytes, overflow.
			Assert.Equal(jlldc.btkyc, Refusal(22, new byte[16385]));
			byte[] protectedContent = new byte[16386 + 16];
			protectedContent[16385] = 22;
			Assert.Equal(jlldc.btkyc, Refusal(23, protectedContent, new TagDroppingDecryptor()));
		}

		// A protected record's raw bytes are the whole record as received, tag included, and
		// the bytes after it are the rest.
		[Fact]
		public void ProtectedRecordKeepsAllItsBytes()
		{
			byte[] content = new byte[3 + 1 + 16];
			content[3] = 23;
			hutcq record = Read(23, content, new TagDroppingDecryptor(), 2).otyfh;
			Assert.Equal(3, record.fyazq.pgxxk);
			Assert.Equal(5 + content.Length, record.ikklv.pgxxk);
			Assert.Equal(2, record.oelkm.pgxxk);
		}

		// The empty server name list is written with its zero length, and reads back as empty.
		[Fact]
		public void EmptyServerNameListRoundTrips()
		{
			vdxbb extension = new wldjl(dzieq<rieji>.pklaw);
			Assert.Equal(2 + extension.cnvrn.pgxxk, extension.gpnji());
			Assert.True(((wldjl)extension).IsEmpty());
		}

		// An error result never equals a value result, either way round.
		[Fact]
		public void ErrorAndValueResultsDiffer()
		{
			var error = new mmylx<int>(hcgfj.rghvx("error"));
			var value = new mmylx<int>(0);
			Assert.False(error.Equals(value));
			Assert.False(value.Equals(error));
		}

		// x448 is an elliptic-curve group, so its cipher reports ECDHE.
		[Fact]
		public void X448CipherReportsEcdhe()
		{
			Assert.Equal(TlsKeyExchangeAlgorithm.ECDHE, lokxk.ozfhf(fwocq.ynsxv, hyeyu.bhzne, mnahm.ffocu).KeyExchange);
		}
	}
}
