using System;
using System.Formats.Asn1;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using draralor;
using Org.BouncyCastle.Crypto.Parameters;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents a private key (the PKCS #8 PrivateKeyInfo structure).
	/// </summary>
	/// <remarks>
	/// <code>PrivateKeyInfo ::= SEQUENCE {
	///   version INTEGER,
	///   privateKeyAlgorithm AlgorithmIdentifier,
	///   privateKey OCTET STRING,
	///   attributes [0] IMPLICIT Attributes OPTIONAL }</code>
	/// </remarks>
	public class PrivateKeyInfo : yxqtu
	{
		/// <summary>
		/// Format of an encoded key, as detected by <see cref="KeyFormatProbe"/>.
		/// </summary>
		public enum KeyFormat
		{
			Raw,
			Pkcs8,
			EncryptedPkcs8,
			PublicKeyInfo,
		}

		private const string Pbes2Oid = "1.2.840.113549.1.5.13";
		private const string Pbkdf2Oid = "1.2.840.113549.1.5.12";

		private dafis _version = new dafis(0);
		private AlgorithmIdentifier _algorithm;
		private aqmmx _privateKey;
		private AsymmetricKeyAlgorithmId? _algorithmId;

		public PrivateKeyInfo()
		{
		}

		public PrivateKeyInfo(RSAParameters parameters)
			: this(AlgorithmIdentifier.WithNullParameters(KeyOids.Rsa), gxcsx.jbwia(new RsaPrivateKey(parameters)), null, AsymmetricKeyAlgorithmId.RSA)
		{
		}

		public PrivateKeyInfo(DSAParameters parameters)
		{
			using (DSA dsa = DSA.Create(parameters))
				ldnyr(dsa.ExportPkcs8PrivateKey(), null);
		}

		/// <param name="algorithm">Key algorithm.</param>
		/// <param name="privateKey">Content of the privateKey field.</param>
		/// <param name="attributes">Not used; must be null.</param>
		/// <param name="algorithmId">The algorithm the key is meant for.</param>
		internal PrivateKeyInfo(AlgorithmIdentifier algorithm, byte[] privateKey, object attributes, AsymmetricKeyAlgorithmId algorithmId)
		{
			_algorithm = algorithm;
			_privateKey = new aqmmx(privateKey);
			_algorithmId = algorithmId;
		}

		/// <summary>
		/// Gets the algorithm of the key.
		/// </summary>
		public Rebex.Security.Certificates.KeyAlgorithm KeyAlgorithm
		{
			get { return KeyOids.GetKeyAlgorithm(_algorithm.Oid.Value); }
		}

		internal AlgorithmIdentifier Algorithm
		{
			get { return _algorithm; }
		}

		/// <summary>
		/// Gets the content of the privateKey field.
		/// </summary>
		internal byte[] PrivateKeyBytes
		{
			get { return _privateKey.Value; }
		}

		/// <summary>
		/// Gets the algorithm the key is used with: the one set by eykki, or the one its identifier names.
		/// </summary>
		internal AsymmetricKeyAlgorithmId AlgorithmId
		{
			get
			{
				AsymmetricKeyAlgorithmId? id = _algorithmId ?? KeyOids.GetAlgorithmId(_algorithm.Oid.Value);
				if (id == null)
					throw new CryptographicException("Unsupported key algorithm.");
				return id.Value;
			}
		}

		internal void eykki(AsymmetricKeyAlgorithmId algorithmId)
		{
			_algorithmId = algorithmId;
		}

		/// <summary>
		/// Gets the DER encoding of the PrivateKeyInfo.
		/// </summary>
		internal byte[] Encode()
		{
			return gxcsx.jbwia(this);
		}

		/// <summary>
		/// Writes the private key to the stream in the given format; the raw PKCS #8 format is not encrypted, so it takes no password.
		/// </summary>
		public void Save(Stream output, string password, PrivateKeyFormat format)
		{
			if (output == null)
				throw new ArgumentNullException("output");
			byte[] data = Encode();
			output.Write(data, 0, data.Length);
		}

		/// <summary>
		/// Gets the raw private key of an Edwards or Montgomery curve key (the inner OCTET STRING).
		/// </summary>
		internal byte[] mwlrn()
		{
			var inner = new aqmmx();
			draralor.mmqvf.dqtyf(inner, _privateKey.Value);
			return inner.Value;
		}

		/// <summary>
		/// Loads a key in DER or PEM form: PKCS #8, PKCS #8 encrypted with PBES2, or a raw RSA key.
		/// </summary>
		internal void ldnyr(byte[] data, string password)
		{
			data = DecodePem(data);

			PrivateKeyInfo.KeyFormat format;
			Rebex.Security.Certificates.KeyAlgorithm algorithm;
			string label;
			if (!KeyFormatProbe.TryDetectFormat(data, data.Length, out format, out algorithm, out label))
				throw new CryptographicException("Unsupported key format.");

			switch (format)
			{
				case KeyFormat.EncryptedPkcs8:
					draralor.mmqvf.dqtyf(this, Decrypt(data, password));
					break;
				case KeyFormat.Pkcs8:
					draralor.mmqvf.dqtyf(this, data);
					break;
				case KeyFormat.Raw:
					if (algorithm != Rebex.Security.Certificates.KeyAlgorithm.RSA)
						throw new CryptographicException("Unsupported key algorithm.");
					draralor.mmqvf.dqtyf(new RsaPrivateKey(), data);
					_algorithm = AlgorithmIdentifier.WithNullParameters(KeyOids.Rsa);
					_privateKey = new aqmmx(data);
					break;
				default:
					throw new CryptographicException("The data contains a public key.");
			}
		}

		private static byte[] DecodePem(byte[] data)
		{
			string text = Encoding.ASCII.GetString(data);
			PemFields fields;
			if (!PemEncoding.TryFind(text, out fields))
				return data;
			return Convert.FromBase64String(text[fields.Base64Data]);
		}

		/// <summary>
		/// Decrypts an EncryptedPrivateKeyInfo protected by PBES2 (PBKDF2 with AES-CBC or 3DES-CBC).
		/// </summary>
		private static byte[] Decrypt(byte[] data, string password)
		{
			if (password == null)
				throw new CryptographicException("The key is encrypted and no password was given.");

			var encrypted = new EncryptedPrivateKeyInfo();
			draralor.mmqvf.dqtyf(encrypted, data);
			if (encrypted.Algorithm.Oid.Value != Pbes2Oid)
				throw new CryptographicException("Unsupported key encryption algorithm.");

			Pbes2Parameters pbes2 = encrypted.Algorithm.DecodeParameters(new Pbes2Parameters());
			if (pbes2.KeyDerivationAlgorithm.Oid.Value != Pbkdf2Oid)
				throw new CryptographicException("Unsupported key derivation function.");
			PbeParameter kdf = pbes2.KeyDerivationAlgorithm.DecodeParameters(new PbeParameter());

			SymmetricAlgorithm cipher;
			switch (pbes2.EncryptionAlgorithm.Oid.Value)
			{
				case "2.16.840.1.101.3.4.1.2": cipher = Aes.Create(); cipher.KeySize = 128; break;
				case "2.16.840.1.101.3.4.1.22": cipher = Aes.Create(); cipher.KeySize = 192; break;
				case "2.16.840.1.101.3.4.1.42": cipher = Aes.Create(); cipher.KeySize = 256; break;
				case "1.2.840.113549.3.7": cipher = TripleDES.Create(); break;
				default: throw new CryptographicException("Unsupported key encryption algorithm.");
			}

			using (cipher)
			{
				byte[] iv = pbes2.EncryptionAlgorithm.DecodeParameters(new aqmmx()).Value;
				cipher.Key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), kdf.GetSalt(), kdf.IterationCount,
					GetPrf(pbes2.KeyDerivationAlgorithm.ParameterBytes), cipher.KeySize / 8);
				return cipher.DecryptCbc(encrypted.Data, iv);
			}
		}

		/// <summary>
		/// Reads the prf of PBKDF2-params (SEQUENCE { salt, iterationCount, keyLength OPTIONAL, prf DEFAULT hmacWithSHA1 }).
		/// </summary>
		private static HashAlgorithmName GetPrf(byte[] parameters)
		{
			AsnReader sequence = new AsnReader(parameters, AsnEncodingRules.BER).ReadSequence();
			sequence.ReadEncodedValue();
			sequence.ReadEncodedValue();
			if (sequence.HasData && sequence.PeekTag().HasSameClassAndValue(Asn1Tag.Integer))
				sequence.ReadEncodedValue();
			if (!sequence.HasData)
				return HashAlgorithmName.SHA1;
			switch (sequence.ReadSequence().ReadObjectIdentifier())
			{
				case "1.2.840.113549.2.7": return HashAlgorithmName.SHA1;
				case "1.2.840.113549.2.9": return HashAlgorithmName.SHA256;
				case "1.2.840.113549.2.10": return HashAlgorithmName.SHA384;
				case "1.2.840.113549.2.11": return HashAlgorithmName.SHA512;
				default: throw new CryptographicException("Unsupported PBKDF2 pseudo-random function.");
			}
		}

		/// <summary>
		/// Reads an SSH blob: a 32-bit big-endian length and that many bytes.
		/// </summary>
		internal static byte[] ReadBlob(BinaryReader reader)
		{
			byte[] length = reader.ReadBytes(4);
			if (length.Length != 4)
				throw new CryptographicException("Invalid key blob.");
			int count = (length[0] << 24) | (length[1] << 16) | (length[2] << 8) | length[3];
			byte[] blob = reader.ReadBytes(count);
			if (count < 0 || blob.Length != count)
				throw new CryptographicException("Invalid key blob.");
			return blob;
		}

		public RSAParameters GetRSAParameters()
		{
			if (KeyAlgorithm != Rebex.Security.Certificates.KeyAlgorithm.RSA)
				throw new CryptographicException("Not an RSA key.");
			var key = new RsaPrivateKey();
			draralor.mmqvf.dqtyf(key, _privateKey.Value);
			return key.ToParameters();
		}

		public DSAParameters GetDSAParameters()
		{
			using (DSA dsa = DSA.Create())
			{
				dsa.ImportPkcs8PrivateKey(Encode(), out _);
				return dsa.ExportParameters(true);
			}
		}

		/// <summary>
		/// Gets the public key that belongs to this private key.
		/// </summary>
		public PublicKeyInfo GetPublicKey()
		{
			var publicKey = new PublicKeyInfo();
			switch (_algorithm.Oid.Value)
			{
				case KeyOids.Rsa:
					return new PublicKeyInfo(GetRSAParameters());
				case KeyOids.Ed25519:
					return new PublicKeyInfo(_algorithm, new Ed25519PrivateKeyParameters(mwlrn()).GeneratePublicKey().GetEncoded());
				case KeyOids.X25519:
					return new PublicKeyInfo(_algorithm, new X25519PrivateKeyParameters(mwlrn()).GeneratePublicKey().GetEncoded());
				case KeyOids.EC:
					using (ECDsa ecdsa = ECDsa.Create())
					{
						ecdsa.ImportPkcs8PrivateKey(Encode(), out _);
						draralor.mmqvf.dqtyf(publicKey, ecdsa.ExportSubjectPublicKeyInfo());
					}
					return publicKey;
				case KeyOids.Dsa:
					return new PublicKeyInfo(GetDSAParameters());
				default:
					throw new CryptographicException("Unsupported key algorithm.");
			}
		}

		void yxqtu.qprjn(qliey tag, bool constructed, int length)
		{
			draralor.mmqvf.sbzcg(qliey.xhsvy, tag, constructed);
			_algorithm = null;
			_privateKey = null;
		}

		yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
		{
			switch (index)
			{
				case 0:
					_version = new dafis();
					return _version;
				case 1:
					_algorithm = new AlgorithmIdentifier();
					return _algorithm;
				case 2:
					_privateKey = new aqmmx();
					return _privateKey;
				default:
					// attributes and the optional public key are not kept
					return null;
			}
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
		}

		void yxqtu.bzrvn()
		{
			if (_privateKey == null)
				throw new CryptographicException("Invalid PrivateKeyInfo.");
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			writer.gftyv(qliey.xhsvy, new yxqtu[] { _version, _algorithm, _privateKey });
		}

		/// <summary>
		/// EncryptedPrivateKeyInfo ::= SEQUENCE { encryptionAlgorithm AlgorithmIdentifier, encryptedData OCTET STRING }
		/// </summary>
		private sealed class EncryptedPrivateKeyInfo : yxqtu
		{
			public readonly AlgorithmIdentifier Algorithm = new AlgorithmIdentifier();
			private readonly aqmmx _data = new aqmmx();

			public byte[] Data
			{
				get { return _data.Value; }
			}

			void yxqtu.qprjn(qliey tag, bool constructed, int length)
			{
				draralor.mmqvf.sbzcg(qliey.xhsvy, tag, constructed);
			}

			yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
			{
				return index == 0 ? Algorithm : index == 1 ? _data : null;
			}

			void yxqtu.dgiwg(byte[] buffer, int offset, int count)
			{
			}

			void yxqtu.bzrvn()
			{
				if (_data.Value == null)
					throw new CryptographicException("Invalid EncryptedPrivateKeyInfo.");
			}

			void yxqtu.tofpd(gxcsx writer)
			{
				writer.gftyv(qliey.xhsvy, new yxqtu[] { Algorithm, _data });
			}
		}
	}
}
