using System;
using System.Formats.Asn1;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using draralor;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Net
{
	/// <summary>
	/// An SSH public key (RSA, ECDSA on nistp256/384/521 or Ed25519): read from an SSH public key blob
	/// (RFC 4253 6.6, RFC 5656, RFC 8709) or taken from a certificate; verifies SSH signatures.
	/// </summary>
	public class SshPublicKey
	{
		private readonly byte[] _blob;
		private readonly string _keyType;
		private readonly SshHostKeyAlgorithm _algorithm;
		private readonly PublicKeyInfo _info;

		/// <summary>
		/// Reads the key from an SSH public key blob (string key type, then the key's fields).
		/// </summary>
		public SshPublicKey(byte[] blob)
		{
			if (blob == null)
				throw new ArgumentNullException("blob");
			_blob = (byte[])blob.Clone();
			var reader = new BinaryReader(new MemoryStream(_blob));
			_keyType = ReadString(reader);
			_algorithm = lucpe(_keyType);
			switch (_algorithm)
			{
				case SshHostKeyAlgorithm.RSA:
					var rsa = new RSAParameters();
					rsa.Exponent = Unsigned(PrivateKeyInfo.ReadBlob(reader));
					rsa.Modulus = Unsigned(PrivateKeyInfo.ReadBlob(reader));
					_info = new PublicKeyInfo(rsa);
					break;
				case SshHostKeyAlgorithm.ECDsaNistP256:
				case SshHostKeyAlgorithm.ECDsaNistP384:
				case SshHostKeyAlgorithm.ECDsaNistP521:
					string curve = ReadString(reader);
					if (_keyType != "ecdsa-sha2-" + curve)
						throw new CryptographicException("Invalid ECDSA public key.");
					_info = new PublicKeyInfo(AlgorithmIdentifier.ujupx((ObjectIdentifier)KeyOids.EC, (ObjectIdentifier)GetCurveOid(_keyType)), PrivateKeyInfo.ReadBlob(reader));
					break;
				case SshHostKeyAlgorithm.ED25519:
					_info = new PublicKeyInfo(new AlgorithmIdentifier((ObjectIdentifier)KeyOids.Ed25519), PrivateKeyInfo.ReadBlob(reader));
					break;
				default:
					throw new CryptographicException("Unsupported SSH key type '" + _keyType + "'.");
			}
		}

		/// <summary>
		/// Uses the public key of a certificate (an X.509 host key).
		/// </summary>
		public SshPublicKey(Certificate certificate)
			: this(certificate.GetPublicKeyInfo())
		{
		}

		internal SshPublicKey(PublicKeyInfo info)
		{
			_info = info;
			_blob = GetBlob(info, out _keyType);
			_algorithm = lucpe(_keyType);
		}

		/// <summary>
		/// Gets the key algorithm.
		/// </summary>
		public SshHostKeyAlgorithm KeyAlgorithm
		{
			get { return _algorithm; }
		}

		/// <summary>
		/// Gets the fingerprint of the key (its hash over the SSH public key blob).
		/// </summary>
		public SshFingerprint Fingerprint
		{
			get { return new SshFingerprint(_blob); }
		}

		/// <summary>
		/// Gets the SSH public key blob.
		/// </summary>
		public byte[] GetPublicKey()
		{
			return (byte[])_blob.Clone();
		}

		/// <summary>
		/// Gets the key algorithm of an SSH host key or signature algorithm name ("ssh-rsa", "rsa-sha2-256", "ecdsa-sha2-nistp256",
		/// "ssh-ed25519", "x509v3-..." for certificates); None if unknown.
		/// </summary>
		internal static SshHostKeyAlgorithm lucpe(string algorithmName)
		{
			switch (algorithmName)
			{
				case "ssh-rsa":
				case "rsa-sha2-256":
				case "rsa-sha2-512":
					return SshHostKeyAlgorithm.RSA;
				case "ssh-dss": return SshHostKeyAlgorithm.DSS;
				case "ssh-ed25519": return SshHostKeyAlgorithm.ED25519;
				case "ecdsa-sha2-nistp256": return SshHostKeyAlgorithm.ECDsaNistP256;
				case "ecdsa-sha2-nistp384": return SshHostKeyAlgorithm.ECDsaNistP384;
				case "ecdsa-sha2-nistp521": return SshHostKeyAlgorithm.ECDsaNistP521;
			}
			if (algorithmName != null && algorithmName.StartsWith("x509v3-", StringComparison.Ordinal))
				return SshHostKeyAlgorithm.Certificate;
			return SshHostKeyAlgorithm.None;
		}

		/// <summary>
		/// Verifies an SSH signature blob (string algorithm name, string signature) over the data. The signature's algorithm must
		/// be the negotiated one (for a certificate host key: one of the certificate key's).
		/// </summary>
		internal bool rwtql(byte[] data, byte[] signature, string algorithmName)
		{
			try
			{
				var reader = new BinaryReader(new MemoryStream(signature));
				string name = ReadString(reader);
				byte[] value = PrivateKeyInfo.ReadBlob(reader);
				if (lucpe(name) != _algorithm || (name != algorithmName && lucpe(algorithmName) != SshHostKeyAlgorithm.Certificate))
					return false;

				SignatureParameters parameters = GetSignatureParameters(name);
				if (_info.Algorithm.Oid.Value == KeyOids.EC)
				{
					// r and s come as two mpints; .NET takes them as fixed-size halves
					int size = (_info.ToBytes().Length - 1) / 2;
					var values = new BinaryReader(new MemoryStream(value));
					byte[] r = Unsigned(PrivateKeyInfo.ReadBlob(values));
					byte[] s = Unsigned(PrivateKeyInfo.ReadBlob(values));
					if (r.Length > size || s.Length > size)
						return false;
					value = new byte[2 * size];
					r.CopyTo(value, size - r.Length);
					s.CopyTo(value, 2 * size - s.Length);
				}

				using (var key = new AsymmetricKeyAlgorithm())
				{
					key.ImportKey(_info);
					return key.VerifyMessage(data, value, parameters);
				}
			}
			catch (CryptographicException)
			{
				return false;
			}
		}

		/// <summary>
		/// Gets how an SSH signature algorithm signs: the hash (RSA, ECDSA) and, for ECDSA, the raw r||s form.
		/// </summary>
		internal static SignatureParameters GetSignatureParameters(string algorithmName)
		{
			var parameters = new SignatureParameters();
			switch (algorithmName)
			{
				case "ssh-rsa": parameters.HashAlgorithm = HashingAlgorithmId.SHA1; break;
				case "rsa-sha2-256": parameters.HashAlgorithm = HashingAlgorithmId.SHA256; break;
				case "rsa-sha2-512": parameters.HashAlgorithm = HashingAlgorithmId.SHA512; break;
				case "ssh-ed25519": parameters.HashAlgorithm = HashingAlgorithmId.SHA512; break;
				default:
					string keyAlgorithmName, curveOid;
					AsymmetricKeyAlgorithmId algorithmId;
					int signatureSize, publicKeySize, hashSize;
					HashingAlgorithmId hash;
					if (!armpb.mtwta(algorithmName, out keyAlgorithmName, out algorithmId, out curveOid, out signatureSize, out publicKeySize, out hashSize, out hash))
						throw new CryptographicException("Unsupported signature algorithm '" + algorithmName + "'.");
					parameters.HashAlgorithm = hash;
					parameters.Format = SignatureFormat.Raw;
					break;
			}
			return parameters;
		}

		/// <summary>
		/// Gets the SSH public key blob and key type of a public key.
		/// </summary>
		internal static byte[] GetBlob(PublicKeyInfo info, out string keyType)
		{
			var blob = new MemoryStream();
			switch (info.Algorithm.Oid.Value)
			{
				case KeyOids.Rsa:
					keyType = "ssh-rsa";
					RSAParameters rsa = info.GetRSAParameters();
					WriteString(blob, keyType);
					WriteMPInt(blob, rsa.Exponent);
					WriteMPInt(blob, rsa.Modulus);
					break;
				case KeyOids.EC:
					string oid = new AsnReader(info.Algorithm.ParameterBytes, AsnEncodingRules.DER).ReadObjectIdentifier();
					string curve = oid == GetCurveOid("ecdsa-sha2-nistp256") ? "nistp256"
						: oid == GetCurveOid("ecdsa-sha2-nistp384") ? "nistp384"
						: oid == GetCurveOid("ecdsa-sha2-nistp521") ? "nistp521"
						: throw new CryptographicException("Unsupported curve.");
					keyType = "ecdsa-sha2-" + curve;
					WriteString(blob, keyType);
					WriteString(blob, curve);
					WriteBlob(blob, info.ToBytes());
					break;
				case KeyOids.Ed25519:
					keyType = "ssh-ed25519";
					WriteString(blob, keyType);
					WriteBlob(blob, info.ToBytes());
					break;
				default:
					throw new CryptographicException("Unsupported key algorithm.");
			}
			return blob.ToArray();
		}

		internal static string GetCurveOid(string keyType)
		{
			string keyAlgorithmName, curveOid;
			AsymmetricKeyAlgorithmId algorithmId;
			int signatureSize, publicKeySize, hashSize;
			HashingAlgorithmId hash;
			armpb.mtwta(keyType, out keyAlgorithmName, out algorithmId, out curveOid, out signatureSize, out publicKeySize, out hashSize, out hash);
			return curveOid;
		}

		internal static string ReadString(BinaryReader reader)
		{
			return Encoding.ASCII.GetString(PrivateKeyInfo.ReadBlob(reader));
		}

		/// <summary>
		/// Drops the leading zero bytes of an mpint.
		/// </summary>
		internal static byte[] Unsigned(byte[] value)
		{
			int start = 0;
			while (start < value.Length - 1 && value[start] == 0)
				start++;
			return value.AsSpan(start).ToArray();
		}

		internal static void WriteBlob(Stream stream, byte[] data)
		{
			stream.Write(new byte[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length }, 0, 4);
			stream.Write(data, 0, data.Length);
		}

		internal static void WriteString(Stream stream, string value)
		{
			WriteBlob(stream, Encoding.ASCII.GetBytes(value));
		}

		/// <summary>
		/// Writes an unsigned big-endian value as an mpint: without leading zeros, with one zero byte where the top bit is set.
		/// </summary>
		internal static void WriteMPInt(Stream stream, byte[] value)
		{
			value = Unsigned(value);
			if (value.Length == 1 && value[0] == 0)
				value = new byte[0];
			else if (value[0] >= 0x80)
			{
				var padded = new byte[value.Length + 1];
				value.CopyTo(padded, 1);
				value = padded;
			}
			WriteBlob(stream, value);
		}
	}
}
