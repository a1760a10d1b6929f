using System;
using System.Buffers.Binary;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace Rebex.Net
{
	/// <summary>
	/// bcrypt_pbkdf, the key derivation of passphrase-protected OpenSSH private keys (openssh-key-v1): neither .NET nor
	/// BouncyCastle has it (BouncyCastle's BCrypt is the password hash, with another salt size and key schedule order).
	/// Its Blowfish runs on the initial state defined by Blowfish itself: the hexadecimal digits of pi.
	/// </summary>
	internal static class BcryptPbkdf
	{
		private static uint[] _initialState;

		/// <summary>
		/// Derives a key of the given length from the passphrase and salt with the given number of rounds.
		/// </summary>
		public static byte[] DeriveKey(byte[] password, byte[] salt, int rounds, int length)
		{
			var key = new byte[length];
			int stride = (length + 31) / 32;
			byte[] passwordHash = SHA512.HashData(password);
			var countSalt = new byte[salt.Length + 4];
			salt.CopyTo(countSalt, 0);
			for (int count = 1; count <= stride; count++)
			{
				countSalt[salt.Length] = (byte)(count >> 24);
				countSalt[salt.Length + 1] = (byte)(count >> 16);
				countSalt[salt.Length + 2] = (byte)(count >> 8);
				countSalt[salt.Length + 3] = (byte)count;
				byte[] block = Hash(passwordHash, SHA512.HashData(countSalt));
				byte[] output = (byte[])block.Clone();
				for (int round = 1; round < rounds; round++)
				{
					block = Hash(passwordHash, SHA512.HashData(block));
					for (int i = 0; i < output.Length; i++)
						output[i] ^= block[i];
				}
				// the output bytes are spread over the key: byte i of block count goes to i * stride + count - 1
				for (int i = 0; i < output.Length && i * stride + count - 1 < length; i++)
					key[i * stride + count - 1] = output[i];
			}
			return key;
		}

		/// <summary>
		/// bcrypt_hash: Blowfish keyed with both hashes 64 times over encrypts "OxychromaticBlowfishSwatDynamite" 64 times.
		/// </summary>
		private static byte[] Hash(byte[] passwordHash, byte[] saltHash)
		{
			uint[] state = (uint[])InitialState.Clone();
			Expand(state, passwordHash, saltHash);
			for (int i = 0; i < 64; i++)
			{
				Expand(state, saltHash, null);
				Expand(state, passwordHash, null);
			}
			byte[] text = Encoding.ASCII.GetBytes("OxychromaticBlowfishSwatDynamite");
			var words = new uint[8];
			for (int i = 0; i < 8; i++)
				words[i] = (uint)(text[4 * i] << 24 | text[4 * i + 1] << 16 | text[4 * i + 2] << 8 | text[4 * i + 3]);
			for (int i = 0; i < 64; i++)
				for (int j = 0; j < 8; j += 2)
					Encrypt(state, ref words[j], ref words[j + 1]);
			var result = new byte[32];
			for (int i = 0; i < 8; i++)
				BinaryPrimitives.WriteUInt32LittleEndian(result.AsSpan(4 * i), words[i]);
			return result;
		}

		/// <summary>
		/// The expensive key schedule: XORs the key into the P-array, then replaces P and the S-boxes by encrypting a running
		/// block, into which the data is XORed when given (Blowfish_expandstate; Blowfish_expand0state without data).
		/// </summary>
		private static void Expand(uint[] state, byte[] key, byte[] data)
		{
			int position = 0;
			for (int i = 0; i < 18; i++)
				state[i] ^= NextWord(key, ref position);
			uint left = 0, right = 0;
			position = 0;
			for (int i = 0; i < state.Length; i += 2)
			{
				if (data != null)
				{
					left ^= NextWord(data, ref position);
					right ^= NextWord(data, ref position);
				}
				Encrypt(state, ref left, ref right);
				state[i] = left;
				state[i + 1] = right;
			}
		}

		private static uint NextWord(byte[] data, ref int position)
		{
			uint word = 0;
			for (int i = 0; i < 4; i++)
			{
				word = (word << 8) | data[position];
				position = (position + 1) % data.Length;
			}
			return word;
		}

		/// <summary>
		/// Encrypts one block; the state holds the P-array (18 words) followed by the four S-boxes (256 words each).
		/// </summary>
		private static void Encrypt(uint[] state, ref uint left, ref uint right)
		{
			uint l = left ^ state[0], r = right;
			for (int i = 1; i <= 16; i += 2)
			{
				r ^= F(state, l) ^ state[i];
				l ^= F(state, r) ^ state[i + 1];
			}
			left = r ^ state[17];
			right = l;
		}

		private static uint F(uint[] state, uint x)
		{
			return ((state[18 + (x >> 24)] + state[18 + 256 + ((x >> 16) & 0xFF)]) ^ state[18 + 512 + ((x >> 8) & 0xFF)]) + state[18 + 768 + (x & 0xFF)];
		}

		/// <summary>
		/// Gets Blowfish's initial P-array and S-boxes: the first 1042 32-bit words of the fraction of pi, computed with
		/// Machin's formula pi = 16 atan(1/5) - 4 atan(1/239).
		/// </summary>
		private static uint[] InitialState
		{
			get
			{
				if (_initialState == null)
				{
					const int words = 18 + 4 * 256;
					BigInteger one = BigInteger.One << (32 * words + 64);
					BigInteger pi = (16 * ArcTangent(5, one) - 4 * ArcTangent(239, one)) >> 64;
					var state = new uint[words];
					for (int i = words - 1; i >= 0; i--, pi >>= 32)
						state[i] = (uint)(pi & uint.MaxValue);
					_initialState = state;
				}
				return _initialState;
			}
		}

		/// <summary>
		/// Gets atan(1/x) scaled by one.
		/// </summary>
		private static BigInteger ArcTangent(int x, BigInteger one)
		{
			BigInteger power = one / x, sum = power;
			for (int n = 3, sign = -1; !power.IsZero; n += 2, sign = -sign)
			{
				power /= x * x;
				sum += sign * (power / n);
			}
			return sum;
		}
	}
}
