using draralor;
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

		static jlldc Refusal(byte type, byte[] content, glagu decryptor = null)
		{
			byte[] record = new byte[5 + content.Length];
			record[0] = type;
			record[1] = 3;
			record[2] = 3;
			record[3] = (byte)(content.Length >> 8);
			record[4] = (byte)content.Length;
			content.CopyTo(record, 5);
			var reader = new gdhgk(uduht.uonkx);
			mmylx<hutcq> result = reader.wzjox(record, deqwe<emmst>.pmvke, decryptor == null ? deqwe<glagu>.pmvke : jjgzg.fxdua(decryptor), euqhz.mdqtt);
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
	}
}
