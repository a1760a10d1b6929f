using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Computes a hash, or an HMAC when <see cref="KeyMode"/> is <see cref="HashingAlgorithmKeyMode.HMAC"/>.
	/// </summary>
	public class HashingAlgorithm : IDisposable
	{
		private readonly HashingAlgorithmId algorithm;
		private byte[] key;

		public HashingAlgorithm(HashingAlgorithmId algorithm)
		{
			if (GetHashSize(algorithm) == null)
				throw new CryptographicException("Unsupported hash algorithm.");
			this.algorithm = algorithm;
		}

		public HashingAlgorithmId Algorithm
		{
			get { return algorithm; }
		}

		/// <summary>
		/// Gets the hash size in bits.
		/// </summary>
		public int HashSize
		{
			get { return GetHashSize(algorithm).Value * 8; }
		}

		public HashingAlgorithmKeyMode KeyMode { get; set; }

		public void SetKey(byte[] key)
		{
			this.key = key == null ? null : (byte[])key.Clone();
		}

		/// <summary>
		/// Gets the hash size in bytes, or null for an unknown algorithm.
		/// </summary>
		public static int? GetHashSize(HashingAlgorithmId algorithm)
		{
			switch (algorithm)
			{
				case HashingAlgorithmId.MD4:
				case HashingAlgorithmId.MD5: return 16;
				case HashingAlgorithmId.SHA1: return 20;
				case HashingAlgorithmId.SHA224: return 28;
				case HashingAlgorithmId.SHA256: return 32;
				case HashingAlgorithmId.SHA384: return 48;
				case HashingAlgorithmId.SHA512: return 64;
				default: return null;
			}
		}

		internal static int? ftpcd(HashingAlgorithmId algorithm)
		{
			return GetHashSize(algorithm);
		}

		public static byte[] ComputeHash(HashingAlgorithmId algorithm, byte[] data)
		{
			using (var hash = new HashingAlgorithm(algorithm))
				return hash.ComputeHash(data);
		}

		public byte[] ComputeHash(byte[] data)
		{
			using (IHashTransform transform = CreateTransform())
			{
				transform.Process(data, 0, data.Length);
				return transform.GetHash();
			}
		}

		internal IHashTransform CreateTransform()
		{
			if (KeyMode == HashingAlgorithmKeyMode.HMAC)
			{
				if (key == null)
					throw new CryptographicException("Key not set.");
				if (algorithm == HashingAlgorithmId.MD4)
					throw new CryptographicException("HMAC-MD4 is not supported.");
				if (algorithm == HashingAlgorithmId.SHA224)
				{
					var hmac = new Org.BouncyCastle.Crypto.Macs.HMac(new Org.BouncyCastle.Crypto.Digests.Sha224Digest());
					hmac.Init(new Org.BouncyCastle.Crypto.Parameters.KeyParameter(key));
					return new Sha224Transform(null, hmac);
				}
				return new IncrementalHashTransform(IncrementalHash.CreateHMAC(GetName(), key), HashSize);
			}

			if (algorithm == HashingAlgorithmId.MD4)
				return new MD4Hash();
			// .NET has no SHA-224; BouncyCastle's
			if (algorithm == HashingAlgorithmId.SHA224)
				return new Sha224Transform(new Org.BouncyCastle.Crypto.Digests.Sha224Digest(), null);

			return new IncrementalHashTransform(IncrementalHash.CreateHash(GetName()), HashSize);
		}

		private HashAlgorithmName GetName()
		{
			switch (algorithm)
			{
				case HashingAlgorithmId.MD5: return HashAlgorithmName.MD5;
				case HashingAlgorithmId.SHA1: return HashAlgorithmName.SHA1;
				case HashingAlgorithmId.SHA256: return HashAlgorithmName.SHA256;
				case HashingAlgorithmId.SHA384: return HashAlgorithmName.SHA384;
				case HashingAlgorithmId.SHA512: return HashAlgorithmName.SHA512;
				default: throw new CryptographicException(algorithm + " is not supported on this platform.");
			}
		}

		public void Dispose()
		{
			if (key != null)
				Array.Clear(key, 0, key.Length);
		}

		/// <summary>
		/// <see cref="IHashTransform"/> over BouncyCastle's SHA-224 digest or its HMAC.
		/// </summary>
		private sealed class Sha224Transform : IHashTransform
		{
			private readonly Org.BouncyCastle.Crypto.IDigest digest;
			private readonly Org.BouncyCastle.Crypto.IMac mac;

			public Sha224Transform(Org.BouncyCastle.Crypto.IDigest digest, Org.BouncyCastle.Crypto.IMac mac)
			{
				this.digest = digest;
				this.mac = mac;
			}

			public int HashSize
			{
				get { return 28; }
			}

			public void Reset()
			{
				if (mac != null)
					mac.Reset();
				else
					digest.Reset();
			}

			public void Process(byte[] buffer, int offset, int count)
			{
				if (mac != null)
					mac.BlockUpdate(buffer, offset, count);
				else
					digest.BlockUpdate(buffer, offset, count);
			}

			public byte[] GetHash()
			{
				byte[] hash = new byte[28];
				if (mac != null)
					mac.DoFinal(hash, 0);
				else
					digest.DoFinal(hash, 0);
				return hash;
			}

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// <see cref="IHashTransform"/> over .NET's <see cref="IncrementalHash"/>.
		/// </summary>
		private sealed class IncrementalHashTransform : IHashTransform
		{
			private readonly IncrementalHash hash;
			private readonly int hashSize;

			public IncrementalHashTransform(IncrementalHash hash, int hashSize)
			{
				this.hash = hash;
				this.hashSize = hashSize;
			}

			public int HashSize
			{
				get { return hashSize; }
			}

			public void Reset()
			{
				hash.GetHashAndReset();
			}

			public void Process(byte[] buffer, int offset, int count)
			{
				hash.AppendData(buffer, offset, count);
			}

			public byte[] GetHash()
			{
				return hash.GetHashAndReset();
			}

			public void Dispose()
			{
				hash.Dispose();
			}
		}
	}
}
