using System;
using System.Text;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// The TLS pseudo-random function PRF(secret, label, seed) (RFC 5246 5, RFC 2246 5): P_hash of
	/// the handshake's hash, or for MD5SHA1 (TLS 1.0 and 1.1) P_MD5 over the secret's first half
	/// XOR P_SHA1 over its second half.
	/// </summary>
	internal class unlza
	{
		private readonly TlsPseudoRandomFunction first;
		private readonly TlsPseudoRandomFunction second;

		public unlza(SignatureHashAlgorithm hashAlgorithm, byte[] secret, string label, byte[] seed)
		{
			byte[] labelBytes = Encoding.ASCII.GetBytes(label);
			byte[] labelSeed = new byte[labelBytes.Length + seed.Length];
			labelBytes.CopyTo(labelSeed, 0);
			seed.CopyTo(labelSeed, labelBytes.Length);

			if (hashAlgorithm == SignatureHashAlgorithm.MD5SHA1)
			{
				// The halves overlap by one byte when the secret's length is odd.
				int half = (secret.Length + 1) / 2;
				byte[] s1 = new byte[half];
				byte[] s2 = new byte[half];
				Array.Copy(secret, 0, s1, 0, half);
				Array.Copy(secret, secret.Length - half, s2, 0, half);
				first = new TlsPseudoRandomFunction(HashingAlgorithmId.MD5, s1, labelSeed);
				second = new TlsPseudoRandomFunction(HashingAlgorithmId.SHA1, s2, labelSeed);
			}
			else
			{
				first = new TlsPseudoRandomFunction(armpb.lcngy(hashAlgorithm.ToString()), secret, labelSeed);
			}
		}

		public byte[] GetBytes(int count)
		{
			byte[] output = first.GetBytes(count);
			if (second != null)
			{
				byte[] other = second.GetBytes(count);
				for (int i = 0; i < count; i++)
					output[i] ^= other[i];
			}

			return output;
		}

		public void Reset()
		{
			first.Reset();
			if (second != null)
				second.Reset();
		}

		/// <summary>
		/// PRF(secret, label, seed) cut to count bytes.
		/// </summary>
		public static byte[] rkxdf(SignatureHashAlgorithm hashAlgorithm, byte[] secret, string label, byte[] seed, int count)
		{
			return new unlza(hashAlgorithm, secret, label, seed).GetBytes(count);
		}
	}
}
