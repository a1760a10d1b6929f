using System;
using System.IO;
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
		public void Base64DecodingStreamDecodesWrappedText()
		{
			byte[] original = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
			string text = Convert.ToBase64String(original, Base64FormattingOptions.InsertLineBreaks);
			var output = new MemoryStream();
			using (var decoder = new Base64DecodingStream(output, false, e => e))
			{
				byte[] encoded = Encoding.ASCII.GetBytes(text);
				decoder.Write(encoded, 0, 1001);
				decoder.Write(encoded, 1001, encoded.Length - 1001);
			}
			Assert.Equal(original, output.ToArray());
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
	}
}
