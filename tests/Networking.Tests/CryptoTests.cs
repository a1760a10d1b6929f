using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using draralor;
using Rebex.Security.Cryptography;
using Xunit;

namespace Networking.Tests
{
	public class CryptoTests
	{
		static string Hex(byte[] data) => Convert.ToHexString(data).ToLowerInvariant();
		static byte[] Bytes(string hex) => Convert.FromHexString(hex);

		[Theory] // RFC 2202 test cases 1 (short key) and 6 (key longer than the block, hashed first)
		[InlineData(0x0b, 16, "Hi There", "9294727a3638bb1c13f48ef8158bfc9d")]
		[InlineData(0xaa, 80, "Test Using Larger Than Block-Size Key - Hash Key First", "6b1ab7fe4bd7bf8f0b62e6ce61b9d0cd")]
		public void HmacMd5MatchesRfc2202(byte keyByte, int keyLength, string data, string expected)
		{
			byte[] key = Enumerable.Repeat(keyByte, keyLength).ToArray();
			Assert.Equal(expected, Hex(new HmacMd5(key).ComputeHash(Encoding.ASCII.GetBytes(data))));
		}
	
		[Fact] // RFC 8439 section 2.5.2
		public void Poly1305MatchesRfc8439()
		{
			byte[] message = Encoding.ASCII.GetBytes("Cryptographic Forum Research Group");
			using Poly1305Base poly = Poly1305Base.Create(Bytes("85d6be7857556d337f4452fe42d506a80103808afb0db2fd4abff6af4149f51b"));
			poly.Process(message, 0, 5); // partial blocks are carried over
			poly.Process(message, 5, message.Length - 5);
			Assert.Equal("a8061dc1305136c6c22b8baf0c0127a9", Hex(poly.GetHash()));
		}

		[Theory] // known-answer vectors from the Twofish paper (plaintext all zeros)
		[InlineData("00000000000000000000000000000000", "9f589f5cf6122c32b6bfec2f2ae8c35a")]
		[InlineData("0123456789abcdeffedcba98765432100011223344556677", "cfd1d2e5a9be9cdf501f13b892bd2248")]
		[InlineData("0123456789abcdeffedcba987654321000112233445566778899aabbccddeeff", "37527be0052334b89f0cfccae87cfa20")]
		public void TwofishMatchesKnownAnswers(string key, string expected)
		{
			using var twofish = new TwofishManaged { Mode = CipherMode.ECB, Padding = PaddingMode.None };
			byte[] plain = new byte[16];
			byte[] cipher = twofish.CreateEncryptor(Bytes(key), null).TransformFinalBlock(plain, 0, 16);
			Assert.Equal(expected, Hex(cipher));
			Assert.Equal(plain, twofish.CreateDecryptor(Bytes(key), null).TransformFinalBlock(cipher, 0, 16));
		}

		[Theory]
		[InlineData(CipherMode.CBC, PaddingMode.PKCS7, 80)]
		[InlineData(CipherMode.ECB, PaddingMode.Zeros, 64)]
		public void TwofishRoundTripsWithPadding(CipherMode mode, PaddingMode padding, int cipherLength)
		{
			using var twofish = new TwofishManaged { Mode = mode, Padding = padding };
			byte[] key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
			byte[] iv = Enumerable.Range(100, 16).Select(i => (byte)i).ToArray();
			byte[] plain = Enumerable.Range(0, 64).Select(i => (byte)(i * 3)).ToArray();

			var encrypted = new MemoryStream();
			using (var stream = new CryptoStream(encrypted, twofish.CreateEncryptor(key, iv), CryptoStreamMode.Write))
			{
				stream.Write(plain, 0, 20);
				stream.Write(plain, 20, 44);
			}
			byte[] cipher = encrypted.ToArray();
			Assert.Equal(cipherLength, cipher.Length);

			// the first block is E(P0 xor IV) in CBC, E(P0) in ECB
			byte[] first = plain.Take(16).ToArray();
			if (mode == CipherMode.CBC)
				for (int i = 0; i < 16; i++)
					first[i] ^= iv[i];
			using var ecb = new TwofishManaged { Mode = CipherMode.ECB, Padding = PaddingMode.None };
			Assert.Equal(ecb.CreateEncryptor(key, null).TransformFinalBlock(first, 0, 16), cipher.Take(16).ToArray());

			var decrypted = new MemoryStream();
			using (var stream = new CryptoStream(decrypted, twofish.CreateDecryptor(key, iv), CryptoStreamMode.Write))
			{
				stream.Write(cipher, 0, 32);
				stream.Write(cipher, 32, cipher.Length - 32);
			}
			Assert.Equal(plain, decrypted.ToArray());
		}
	}
}
