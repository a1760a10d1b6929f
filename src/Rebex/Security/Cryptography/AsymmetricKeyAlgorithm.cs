using System;
using System.Formats.Asn1;
using System.Security.Cryptography;
using draralor;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;
using KeyAlgorithms;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// An asymmetric key (RSA, DSA, ECDSA, ECDH, Diffie-Hellman, Ed25519 or X25519) that signs, verifies and agrees secrets.
	/// RSA, DSA and the NIST curves run on .NET; Diffie-Hellman, Ed25519 and X25519 on BouncyCastle.
	/// </summary>
	public class AsymmetricKeyAlgorithm : IDisposable
	{
		private AsymmetricKeyAlgorithmId _algorithm;
		private AsymmetricAlgorithm _key;
		private AsymmetricKeyParameter _privateKey;
		private AsymmetricKeyParameter _publicKey;
		private bool _publicOnly;
		private gliiv _registered;

		public AsymmetricKeyAlgorithmId Algorithm
		{
			get { return _algorithm; }
		}

		internal Pkcs.AlgorithmIdentifier dlknf(Rebex.Security.Certificates.SignatureHashAlgorithm? hashAlgorithm) { return Pkcs.AlgorithmIdentifier.hlapa(new Pkcs.AlgorithmIdentifier((ObjectIdentifier)Pkcs.KeyOids.ForAlgorithm(_algorithm)), hashAlgorithm); }

		public bool PublicOnly
		{
			get { return _publicOnly; }
		}

		public int KeySize
		{
			get
			{
				if (_registered != null)
					return _registered.KeySize;
				if (_key != null)
					return _key.KeySize;
				var dh = _publicKey as DHPublicKeyParameters;
				return dh != null ? dh.Parameters.P.BitLength : 256;
			}
		}

		public void ImportKey(PrivateKeyInfo privateKey)
		{
			if (privateKey == null)
				throw new ArgumentNullException("privateKey");
			Clear();
			_algorithm = privateKey.AlgorithmId;
			zkdmy factory = privateKey.Algorithm.Oid.Value == KeyOids.Rsa ? lcvzg(privateKey.GetRSAParameters()) : null;
			if (factory != null)
			{
				_registered = factory.wbgsc(privateKey);
				return;
			}
			switch (privateKey.Algorithm.Oid.Value)
			{
				case KeyOids.Rsa:
					_key = RSA.Create(privateKey.GetRSAParameters());
					break;
				case KeyOids.Dsa:
					_key = DSA.Create(privateKey.GetDSAParameters());
					break;
				case KeyOids.EC:
					_key = _algorithm == AsymmetricKeyAlgorithmId.ECDH ? ECDiffieHellman.Create() : (AsymmetricAlgorithm)ECDsa.Create();
					_key.ImportPkcs8PrivateKey(privateKey.Encode(), out _);
					break;
				case KeyOids.Ed25519:
					var ed = new Ed25519PrivateKeyParameters(privateKey.mwlrn());
					_privateKey = ed;
					_publicKey = ed.GeneratePublicKey();
					break;
				case KeyOids.X25519:
					var x = new X25519PrivateKeyParameters(privateKey.mwlrn());
					_privateKey = x;
					_publicKey = x.GeneratePublicKey();
					break;
				case KeyOids.DH:
				case KeyOids.X942DH:
					// PKCS #3 DHParameter and X9.42 DomainParameters both begin with p and g;
					// the private key is an INTEGER
					AsnReader group = new AsnReader(privateKey.Algorithm.ParameterBytes, AsnEncodingRules.BER).ReadSequence();
					var value = new dafis();
					draralor.mmqvf.dqtyf(value, privateKey.PrivateKeyBytes);
					ImportKey(new DiffieHellmanParameters
					{
						P = group.ReadIntegerBytes().ToArray(),
						G = group.ReadIntegerBytes().ToArray(),
						X = value.Value,
					});
					_algorithm = AsymmetricKeyAlgorithmId.DiffieHellman;
					break;
				default:
					throw new CryptographicException("Unsupported key algorithm.");
			}
		}

		/// <summary>
		/// Gets the parameters of a well-known Diffie-Hellman group: 1 (RFC 2409 Oakley group 2) or 14 to 18 (RFC 3526).
		/// </summary>
		internal static DiffieHellmanParameters wenuu(int group)
		{
			DHParameters parameters;
			switch (group)
			{
				case 1: parameters = DHStandardGroups.rfc2409_1024; break;
				case 14: parameters = DHStandardGroups.rfc3526_2048; break;
				case 15: parameters = DHStandardGroups.rfc3526_3072; break;
				case 16: parameters = DHStandardGroups.rfc3526_4096; break;
				case 17: parameters = DHStandardGroups.rfc3526_6144; break;
				case 18: parameters = DHStandardGroups.rfc3526_8192; break;
				default: throw new CryptographicException("Unsupported Diffie-Hellman group.");
			}
			return new DiffieHellmanParameters { P = parameters.P.ToByteArrayUnsigned(), G = parameters.G.ToByteArrayUnsigned() };
		}

		/// <summary>
		/// Uses the Diffie-Hellman group and key; a new key pair is generated when X is not given.
		/// </summary>
		internal void ImportKey(DiffieHellmanParameters parameters)
		{
			Clear();
			_algorithm = AsymmetricKeyAlgorithmId.DiffieHellman;
			var group = new DHParameters(new BigInteger(1, parameters.P), new BigInteger(1, parameters.G));
			if (parameters.X == null || parameters.X.Length == 0)
			{
				var generator = new DHKeyPairGenerator();
				generator.Init(new DHKeyGenerationParameters(new SecureRandom(), group));
				AsymmetricCipherKeyPair pair = generator.GenerateKeyPair();
				_privateKey = pair.Private;
				_publicKey = pair.Public;
				return;
			}
			var privateKey = new DHPrivateKeyParameters(new BigInteger(1, parameters.X), group);
			_privateKey = privateKey;
			_publicKey = new DHPublicKeyParameters(group.G.ModPow(privateKey.X, group.P), group);
		}

		/// <summary>
		/// Agrees a Diffie-Hellman secret with the peer's public value (unsigned big-endian).
		/// </summary>
		internal byte[] zssij(byte[] remotePublicKey)
		{
			var own = _privateKey as DHPrivateKeyParameters;
			if (own == null)
				throw new CryptographicException("The key does not support Diffie-Hellman agreement.");
			var agreement = new DHBasicAgreement();
			agreement.Init(own);
			return agreement.CalculateAgreement(new DHPublicKeyParameters(new BigInteger(1, remotePublicKey), own.Parameters)).ToByteArrayUnsigned();
		}

		public void ImportKey(PublicKeyInfo publicKey)
		{
			if (publicKey == null)
				throw new ArgumentNullException("publicKey");
			Clear();
			_publicOnly = true;
			string oid = publicKey.Algorithm.Oid.Value;
			_algorithm = KeyOids.GetAlgorithmId(oid) ?? throw new CryptographicException("Unsupported key algorithm.");
			zkdmy factory = oid == KeyOids.Rsa ? lcvzg(publicKey.GetRSAParameters()) : null;
			if (factory != null)
			{
				_registered = factory.dfrkp(publicKey);
				return;
			}
			switch (oid)
			{
				case KeyOids.Rsa: _key = RSA.Create(); break;
				case KeyOids.Dsa: _key = DSA.Create(); break;
				case KeyOids.EC: _key = ECDsa.Create(); break;
				case KeyOids.Ed25519: _publicKey = new Ed25519PublicKeyParameters(publicKey.ToBytes()); return;
				case KeyOids.X25519: _publicKey = new X25519PublicKeyParameters(publicKey.ToBytes()); return;
			}
			_key.ImportSubjectPublicKeyInfo(publicKey.Encode(), out _);
		}

		/// <summary>
		/// Finds the key algorithm factory for an RSA key in the key registry: the BCrypt one (<see cref="qheve"/>) where the
		/// platform has it, else <see cref="RsaKeyAlgorithm"/> over .NET.
		/// </summary>
		private static zkdmy lcvzg(RSAParameters parameters)
		{
			string name = "rsa" + parameters.Modulus.Length * 8;
			return qheve.axcbj(name) ?? RsaKeyAlgorithm.Create(name);
		}

		/// <summary>
		/// Uses a .NET private key (RSA, DSA or ECDSA); the key stays owned by the caller's certificate only until disposed here.
		/// </summary>
		internal void ImportKey(AsymmetricAlgorithm key)
		{
			Clear();
			_key = key;
			_algorithm = key is RSA ? AsymmetricKeyAlgorithmId.RSA : key is DSA ? AsymmetricKeyAlgorithmId.DSA : AsymmetricKeyAlgorithmId.ECDsa;
		}

		/// <summary>
		/// Generates a new key: an RSA key of the given size, or a key on the named curve
		/// (nistp256/384/521, curve25519 for ECDH, ed25519 for EdDSA).
		/// </summary>
		internal void ojqvp(AsymmetricKeyAlgorithmId algorithm, string curve, int keySize)
		{
			Clear();
			_algorithm = algorithm;
			switch (algorithm)
			{
				case AsymmetricKeyAlgorithmId.RSA:
					_key = keySize > 0 ? RSA.Create(keySize) : RSA.Create();
					return;
				case AsymmetricKeyAlgorithmId.EdDsa:
					var ed = new Ed25519PrivateKeyParameters(new SecureRandom());
					_privateKey = ed;
					_publicKey = ed.GeneratePublicKey();
					return;
				case AsymmetricKeyAlgorithmId.ECDH:
					if (IsCurve25519(curve))
					{
						var x = new X25519PrivateKeyParameters(new SecureRandom());
						_privateKey = x;
						_publicKey = x.GeneratePublicKey();
						return;
					}
					_key = ECDiffieHellman.Create(GetCurve(curve));
					return;
				case AsymmetricKeyAlgorithmId.ECDsa:
					_key = ECDsa.Create(GetCurve(curve));
					return;
				default:
					throw new CryptographicException("Unsupported key algorithm.");
			}
		}

		public void GenerateKey(AsymmetricKeyAlgorithmId algorithm, string curve)
		{
			ojqvp(algorithm, curve, 0);
		}

		private static bool IsCurve25519(string curve)
		{
			return string.Equals(curve, "curve25519", StringComparison.OrdinalIgnoreCase) || string.Equals(curve, "x25519", StringComparison.OrdinalIgnoreCase);
		}

		private static ECCurve GetCurve(string curve)
		{
			switch ((curve ?? "").ToLowerInvariant())
			{
				case "nistp256": case "p-256": case "secp256r1": case "prime256v1": case "1.2.840.10045.3.1.7": return ECCurve.NamedCurves.nistP256;
				case "nistp384": case "p-384": case "secp384r1": case "1.3.132.0.34": return ECCurve.NamedCurves.nistP384;
				case "nistp521": case "p-521": case "secp521r1": case "1.3.132.0.35": return ECCurve.NamedCurves.nistP521;
				default: throw new CryptographicException("Unsupported curve.");
			}
		}

		/// <summary>
		/// Gets the public key as sent in a key exchange: the uncompressed point of an elliptic curve key, the public value of a Diffie-Hellman key,
		/// the 32 bytes of a Curve25519/Ed25519 key, or the SubjectPublicKeyInfo of other keys.
		/// </summary>
		internal byte[] pupwm()
		{
			if (_registered != null)
				return _registered.ycvxy().Encode();
			if (_publicKey is X25519PublicKeyParameters)
				return ((X25519PublicKeyParameters)_publicKey).GetEncoded();
			if (_publicKey is Ed25519PublicKeyParameters)
				return ((Ed25519PublicKeyParameters)_publicKey).GetEncoded();
			if (_publicKey is DHPublicKeyParameters)
				return ((DHPublicKeyParameters)_publicKey).Y.ToByteArrayUnsigned();
			if (_key is ECAlgorithm)
			{
				ECParameters parameters = ((ECAlgorithm)_key).ExportParameters(false);
				var point = new byte[1 + parameters.Q.X.Length + parameters.Q.Y.Length];
				point[0] = 4;
				parameters.Q.X.CopyTo(point, 1);
				parameters.Q.Y.CopyTo(point, 1 + parameters.Q.X.Length);
				return point;
			}
			return _key.ExportSubjectPublicKeyInfo();
		}

		internal KeyMaterialDeriver GetKeyMaterialDeriver(byte[] remotePublicKey) { throw new CryptographicException("The agreed secret is returned by zkwhf."); }

		/// <summary>
		/// Agrees a shared secret with the peer's public key (in the form <see cref="pupwm"/> returns).
		/// </summary>
		internal byte[] zkwhf(byte[] remotePublicKey)
		{
			if (_privateKey is DHPrivateKeyParameters)
				return zssij(remotePublicKey);
			if (_privateKey is X25519PrivateKeyParameters)
			{
				var agreement = new X25519Agreement();
				agreement.Init(_privateKey);
				var secret = new byte[agreement.AgreementSize];
				agreement.CalculateAgreement(new X25519PublicKeyParameters(remotePublicKey), secret, 0);
				return secret;
			}

			var ecdh = _key as ECDiffieHellman;
			if (ecdh == null)
				throw new CryptographicException("The key does not support key agreement.");
			ECParameters own = ecdh.ExportParameters(false);
			int size = own.Q.X.Length;
			if (remotePublicKey.Length != 1 + 2 * size || remotePublicKey[0] != 4)
				throw new CryptographicException("Invalid public key.");
			var remote = new ECParameters
			{
				Curve = own.Curve,
				Q = new ECPoint { X = remotePublicKey.AsSpan(1, size).ToArray(), Y = remotePublicKey.AsSpan(1 + size, size).ToArray() },
			};
			using (ECDiffieHellman peer = ECDiffieHellman.Create(remote))
				return ecdh.DeriveRawSecretAgreement(peer.PublicKey);
		}

		public byte[] SignMessage(byte[] message, SignatureParameters parameters)
		{
			if (_publicOnly)
				throw new CryptographicException("The private key is not available.");
			if (_privateKey is Ed25519PrivateKeyParameters)
			{
				var signer = new Ed25519Signer();
				signer.Init(true, _privateKey);
				signer.BlockUpdate(message, 0, message.Length);
				return signer.GenerateSignature();
			}

			HashAlgorithmName hash = GetHashName(parameters.HashAlgorithm);
			if (_registered is yjdbv)
				return ((yjdbv)_registered).qjdxc(ComputeHash(message, hash), GetSignatureParameters(parameters, hash));
			if (_key is RSA)
				return ((RSA)_key).SignData(message, hash, GetPadding(parameters));
			if (_key is ECDsa)
				return ((ECDsa)_key).SignData(message, hash, GetFormat(parameters));
			if (_key is DSA)
				return ((DSA)_key).SignData(message, hash, parameters.Format == SignatureFormat.Raw ? DSASignatureFormat.IeeeP1363FixedFieldConcatenation : DSASignatureFormat.Rfc3279DerSequence);
			throw new CryptographicException("The key does not support signing.");
		}

		public bool VerifyMessage(byte[] message, byte[] signature, SignatureParameters parameters)
		{
			if (_publicKey is Ed25519PublicKeyParameters)
			{
				var signer = new Ed25519Signer();
				signer.Init(false, _publicKey);
				signer.BlockUpdate(message, 0, message.Length);
				return signer.VerifySignature(signature);
			}

			HashAlgorithmName hash = GetHashName(parameters.HashAlgorithm);
			if (_registered is yjdbv)
				return ((yjdbv)_registered).msllk(ComputeHash(message, hash), signature, GetSignatureParameters(parameters, hash));
			if (_key is RSA)
				return ((RSA)_key).VerifyData(message, signature, hash, GetPadding(parameters));
			if (_key is ECDsa)
				return ((ECDsa)_key).VerifyData(message, signature, hash, GetFormat(parameters));
			if (_key is DSA)
				return ((DSA)_key).VerifyData(message, signature, hash, parameters.Format == SignatureFormat.Raw ? DSASignatureFormat.IeeeP1363FixedFieldConcatenation : DSASignatureFormat.Rfc3279DerSequence);
			throw new CryptographicException("The key does not support signing.");
		}

		private static byte[] ComputeHash(byte[] message, HashAlgorithmName hash)
		{
			using (IncrementalHash hasher = IncrementalHash.CreateHash(hash))
			{
				hasher.AppendData(message);
				return hasher.GetHashAndReset();
			}
		}

		/// <summary>
		/// Gets the RSA hash signature parameters (PSS salt as long as the hash) of a registry key.
		/// </summary>
		private static cyshb GetSignatureParameters(SignatureParameters parameters, HashAlgorithmName hash)
		{
			var hashAlgorithm = (SignatureHashAlgorithm)Enum.Parse(typeof(SignatureHashAlgorithm), hash.Name);
			return new cyshb
			{
				owuht = parameters.PaddingScheme == SignaturePaddingScheme.Pss ? tqgby.yzwug : tqgby.fviou,
				zsldd = hashAlgorithm,
				cgmmk = hashAlgorithm,
				keqes = ComputeHash(new byte[0], hash).Length,
			};
		}

		private static RSASignaturePadding GetPadding(SignatureParameters parameters)
		{
			return parameters.PaddingScheme == SignaturePaddingScheme.Pss ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1;
		}

		private static DSASignatureFormat GetFormat(SignatureParameters parameters)
		{
			return parameters.Format == SignatureFormat.Raw ? DSASignatureFormat.IeeeP1363FixedFieldConcatenation : DSASignatureFormat.Rfc3279DerSequence;
		}

		private static HashAlgorithmName GetHashName(HashingAlgorithmId hash)
		{
			switch (hash)
			{
				case HashingAlgorithmId.MD5: return HashAlgorithmName.MD5;
				case HashingAlgorithmId.SHA1: return HashAlgorithmName.SHA1;
				case HashingAlgorithmId.SHA256: return HashAlgorithmName.SHA256;
				case HashingAlgorithmId.SHA384: return HashAlgorithmName.SHA384;
				case HashingAlgorithmId.SHA512: return HashAlgorithmName.SHA512;
				default: throw new CryptographicException("Unsupported hash algorithm.");
			}
		}

		private void Clear()
		{
			if (_key != null)
				_key.Dispose();
			if (_registered != null)
				_registered.Dispose();
			_key = null;
			_registered = null;
			_privateKey = null;
			_publicKey = null;
			_publicOnly = false;
		}

		public void Dispose()
		{
			Clear();
		}
	}
}
