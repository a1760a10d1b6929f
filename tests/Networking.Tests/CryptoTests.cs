using System;
using System.Linq;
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
	}
}
