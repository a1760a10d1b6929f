namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// MD4 cryptographic hash function. MD4 is no longer considered cryptographically secure, so should not be used for anything except interoperability because of its speed.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class enables you to compute a MD4 hash.
	/// </para>
	/// </remarks>
	internal class MD4Hash : HashAlgorithmBase
	{
		#region MD4 Core Cryptographic Processing

		/// <summary>
		///   <para>Computes MD4 hash update for one block of data.</para>
		/// </summary>
		/// <param name="data">Data to be processed.</param>
		/// <param name="offset">Starting offset of data.</param>
		protected override void ProcessBlock(byte[] data, int offset)
		{
			// The rounds work on local copies; the registers change only through the final
			// additions, so a block affects state only once it has been fully processed.
			uint a = stateA;
			uint b = stateB;
			uint c = stateC;
			uint d = stateD;

			int j;
			// blockWords holds 16 words, so this reads exactly 64 bytes from offset; the caller
			// must guarantee that many bytes are available.
			for (j = 0; j < blockWords.Length; j++)
			{
				blockWords[j] = GetUInt32(data, offset);
				offset += 4;
			}

			var x = blockWords;

			// round 1
			a = Round1(a, b, c, d, x[0], 3);
			// Each step rotates the register roles (a, d, c, b) and the shifts repeat 3, 7, 11,
			// 19; reordering any line changes the digest.
			d = Round1(d, a, b, c, x[1], 7);
			c = Round1(c, d, a, b, x[2], 11);
			b = Round1(b, c, d, a, x[3], 19);
			a = Round1(a, b, c, d, x[4], 3);
			d = Round1(d, a, b, c, x[5], 7);
			c = Round1(c, d, a, b, x[6], 11);
			b = Round1(b, c, d, a, x[7], 19);
			a = Round1(a, b, c, d, x[8], 3);
			d = Round1(d, a, b, c, x[9], 7);
			c = Round1(c, d, a, b, x[10], 11);
			b = Round1(b, c, d, a, x[11], 19);
			a = Round1(a, b, c, d, x[12], 3);
			d = Round1(d, a, b, c, x[13], 7);
			c = Round1(c, d, a, b, x[14], 11);
			b = Round1(b, c, d, a, x[15], 19);

			// round 2
			a = Round2(a, b, c, d, x[0], 3);
			// Round 2 takes the words column-wise: 0, 4, 8, 12, then 1, 5, 9, 13, and so on.
			d = Round2(d, a, b, c, x[4], 5);
			c = Round2(c, d, a, b, x[8], 9);
			b = Round2(b, c, d, a, x[12], 13);
			a = Round2(a, b, c, d, x[1], 3);
			d = Round2(d, a, b, c, x[5], 5);
			c = Round2(c, d, a, b, x[9], 9);
			b = Round2(b, c, d, a, x[13], 13);
			a = Round2(a, b, c, d, x[2], 3);
			d = Round2(d, a, b, c, x[6], 5);
			c = Round2(c, d, a, b, x[10], 9);
			b = Round2(b, c, d, a, x[14], 13);
			a = Round2(a, b, c, d, x[3], 3);
			d = Round2(d, a, b, c, x[7], 5);
			c = Round2(c, d, a, b, x[11], 9);
			b = Round2(b, c, d, a, x[15], 13);

			// round 3
			a = Round3(a, b, c, d, x[0], 3);
			// Round 3 uses the order 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11, 7, 15.
			d = Round3(d, a, b, c, x[8], 9);
			c = Round3(c, d, a, b, x[4], 11);
			b = Round3(b, c, d, a, x[12], 15);
			a = Round3(a, b, c, d, x[2], 3);
			d = Round3(d, a, b, c, x[10], 9);
			c = Round3(c, d, a, b, x[6], 11);
			b = Round3(b, c, d, a, x[14], 15);
			a = Round3(a, b, c, d, x[1], 3);
			d = Round3(d, a, b, c, x[9], 9);
			c = Round3(c, d, a, b, x[5], 11);
			b = Round3(b, c, d, a, x[13], 15);
			a = Round3(a, b, c, d, x[3], 3);
			d = Round3(d, a, b, c, x[11], 9);
			c = Round3(c, d, a, b, x[7], 11);
			b = Round3(b, c, d, a, x[15], 15);

			// In an unchecked context these additions wrap modulo 2^32.
			stateA += a;
			stateB += b;
			stateC += c;
			stateD += d;
		}

		/// <summary>
		/// F picks each bit from c where b has a 1 and from d where b has a 0.
		/// </summary>
		private static uint Round1(uint a, uint b, uint c, uint d, uint x, int s)
		{
			// a = (a + F(b,c,d) + x) <<< s
			return RotateLeft(a + (((b) & (c)) | ((~b) & (d))) + x, s);
		}

		/// <summary>
		/// G is the bitwise majority of b, c and d.
		/// </summary>
		private static uint Round2(uint a, uint b, uint c, uint d, uint x, int s)
		{
			// a = (a + G(b,c,d) + x + 0x5A827999) <<< s
			return RotateLeft(a + (((b) & (c)) | ((b) & (d)) | ((c) & (d))) + x + 0x5A827999, s);
		}

		/// <summary>
		/// H is the bitwise parity of b, c and d.
		/// </summary>
		private static uint Round3(uint a, uint b, uint c, uint d, uint x, int s)
		{
			// a = (a + H(b,c,d) + x + 0x6ED9EBA1) <<< s
			return RotateLeft(a + ((b) ^ (c) ^ (d)) + x + 0x6ED9EBA1, s);
		}

		#endregion
	}
}
