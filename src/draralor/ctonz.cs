using System;
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	/// <summary>
	/// A key (<see cref="gliiv"/>) held by a .NET <see cref="AsymmetricAlgorithm"/> (RSA, DSA, ECDsa or ECDiffieHellman); it runs wherever .NET has the algorithm.
	/// </summary>
	internal abstract class ctonz : gliiv, yjdbv
	{
		private readonly AsymmetricAlgorithm algorithm;
		private readonly bool ownsAlgorithm;

		protected ctonz(AsymmetricAlgorithm algorithm, bool ownsAlgorithm)
		{
			if (algorithm == null)
				throw new ArgumentNullException("algorithm");
			this.algorithm = algorithm;
			this.ownsAlgorithm = ownsAlgorithm;
		}

		/// <summary>
		/// The .NET key.
		/// </summary>
		public AsymmetricAlgorithm rksen
		{
			get { return algorithm; }
		}

		public abstract AsymmetricKeyAlgorithmId yhlnp { get; }

		/// <summary>
		/// The name of the key algorithm.
		/// </summary>
		public abstract string jparr { get; }

		public virtual int KeySize
		{
			get { return algorithm.KeySize; }
		}

		public virtual bool zewda(cyshb parameters)
		{
			if (algorithm is RSA)
				return parameters.owuht == tqgby.fviou || (parameters.owuht == tqgby.yzwug && parameters.zsldd == parameters.cgmmk);
			return algorithm is DSA && parameters.owuht == tqgby.zocqg;
		}

		public virtual byte[] qjdxc(byte[] hash, cyshb parameters)
		{
			var rsa = algorithm as RSA;
			if (rsa != null)
				return rsa.SignHash(hash, GetHashName(parameters.zsldd), GetPadding(parameters));
			var dsa = algorithm as DSA;
			if (dsa != null)
				return dsa.CreateSignature(hash);
			throw new CryptographicException("Not supported for this key algorithm.");
		}

		public virtual bool msllk(byte[] hash, byte[] signature, cyshb parameters)
		{
			var rsa = algorithm as RSA;
			if (rsa != null)
				return rsa.VerifyHash(hash, signature, GetHashName(parameters.zsldd), GetPadding(parameters));
			var dsa = algorithm as DSA;
			if (dsa != null)
				return dsa.VerifySignature(hash, signature);
			throw new CryptographicException("Not supported for this key algorithm.");
		}

		public virtual PublicKeyInfo ycvxy()
		{
			var publicKey = new PublicKeyInfo();
			mmqvf.dqtyf(publicKey, algorithm.ExportSubjectPublicKeyInfo());
			return publicKey;
		}

		public virtual PrivateKeyInfo saajq(bool getSeed)
		{
			var privateKey = new PrivateKeyInfo();
			privateKey.ldnyr(algorithm.ExportPkcs8PrivateKey(), null);
			return privateKey;
		}

		/// <summary>
		/// Gets the key container of a stored key; a key in memory has none.
		/// </summary>
		public virtual CspParameters bvwvw()
		{
			return null;
		}

		public void Dispose()
		{
			if (ownsAlgorithm)
				algorithm.Dispose();
		}

		private static RSASignaturePadding GetPadding(cyshb parameters)
		{
			switch (parameters.owuht)
			{
				case tqgby.fviou: return RSASignaturePadding.Pkcs1;
				case tqgby.yzwug: return RSASignaturePadding.Pss;
				default: throw new CryptographicException("Padding scheme is not supported for this algorithm.");
			}
		}

		private static HashAlgorithmName GetHashName(SignatureHashAlgorithm hash)
		{
			switch (hash)
			{
				case SignatureHashAlgorithm.MD5: return HashAlgorithmName.MD5;
				case SignatureHashAlgorithm.SHA1: return HashAlgorithmName.SHA1;
				case SignatureHashAlgorithm.SHA256: return HashAlgorithmName.SHA256;
				case SignatureHashAlgorithm.SHA384: return HashAlgorithmName.SHA384;
				case SignatureHashAlgorithm.SHA512: return HashAlgorithmName.SHA512;
				default: throw new CryptographicException("Unsupported hash algorithm.");
			}
		}
	}
}
