using System;
using System.Buffers.Binary;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using draralor;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Net
{
	/// <summary>
	/// An SSH private key (RSA, ECDSA on nistp256/384/521 or Ed25519) for public key authentication. Loads the formats
	/// ssh-keygen writes: OpenSSH's own (openssh-key-v1, plain or protected by a passphrase), PEM PKCS #1 and SEC1, and
	/// PKCS #8 (plain or encrypted), PEM or DER.
	/// </summary>
	public class SshPrivateKey
	{
		private readonly PrivateKeyInfo _key;
		private readonly SshPublicKey _publicKey;

		/// <summary>
		/// Loads the key from a file; the password is needed only when the key is encrypted.
		/// </summary>
		public SshPrivateKey(string path, string password)
			: this(File.ReadAllBytes(path), password)
		{
		}

		/// <summary>
		/// Loads the key from its file content; the password is needed only when the key is encrypted.
		/// </summary>
		public SshPrivateKey(byte[] data, string password)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			string text = Encoding.ASCII.GetString(data);
			PemFields fields;
			string label = PemEncoding.TryFind(text, out fields) ? text[fields.Label] : null;
			switch (label)
			{
				case "OPENSSH PRIVATE KEY":
					_key = ReadOpenSshKey(Convert.FromBase64String(text[fields.Base64Data]), password);
					break;
				case "EC PRIVATE KEY":
					using (ECDsa ecdsa = ECDsa.Create())
					{
						ecdsa.ImportECPrivateKey(Convert.FromBase64String(text[fields.Base64Data]), out _);
						_key = new PrivateKeyInfo();
						_key.ldnyr(ecdsa.ExportPkcs8PrivateKey(), null);
					}
					break;
				default:
					// PKCS #8 (plain or encrypted) and PKCS #1 RSA keys
					_key = new PrivateKeyInfo();
					_key.ldnyr(data, password);
					break;
			}
			_publicKey = new SshPublicKey(_key.GetPublicKey());
		}

		/// <summary>
		/// Gets the key algorithm.
		/// </summary>
		public SshHostKeyAlgorithm KeyAlgorithm
		{
			get { return _publicKey.KeyAlgorithm; }
		}

		/// <summary>
		/// Gets the SSH public key blob of the key.
		/// </summary>
		public byte[] GetPublicKey()
		{
			return _publicKey.GetPublicKey();
		}

		/// <summary>
		/// Signs the data with the SSH signature algorithm ("rsa-sha2-256", "rsa-sha2-512", "ssh-rsa", "ecdsa-sha2-nistp256",
		/// "ssh-ed25519" ...) and returns the SSH signature blob (string algorithm name, string signature).
		/// </summary>
		internal byte[] CreateSignature(byte[] data, string algorithmName)
		{
			if (SshPublicKey.lucpe(algorithmName) != KeyAlgorithm)
				throw new CryptographicException("The key does not sign with '" + algorithmName + "'.");
			SignatureParameters parameters = SshPublicKey.GetSignatureParameters(algorithmName);
			byte[] signature;
			using (var key = new AsymmetricKeyAlgorithm())
			{
				key.ImportKey(_key);
				signature = key.SignMessage(data, parameters);
			}
			if (parameters.Format == SignatureFormat.Raw)
			{
				// ECDSA: r and s as two mpints
				var values = new MemoryStream();
				int half = signature.Length / 2;
				SshPublicKey.WriteMPInt(values, signature.AsSpan(0, half).ToArray());
				SshPublicKey.WriteMPInt(values, signature.AsSpan(half).ToArray());
				signature = values.ToArray();
			}
			var blob = new MemoryStream();
			SshPublicKey.WriteString(blob, algorithmName);
			SshPublicKey.WriteBlob(blob, signature);
			return blob.ToArray();
		}

		/// <summary>
		/// Reads an openssh-key-v1 key: magic, cipher, kdf, kdf options, number of keys (1), public key blob, then the private
		/// part (encrypted unless the cipher is "none"): two equal check numbers, the key type and fields, a comment, padding.
		/// </summary>
		private static PrivateKeyInfo ReadOpenSshKey(byte[] data, string password)
		{
			var reader = new BinaryReader(new MemoryStream(data));
			if (Encoding.ASCII.GetString(reader.ReadBytes(15)) != "openssh-key-v1\0")
				throw new CryptographicException("Invalid OpenSSH private key.");
			string cipher = SshPublicKey.ReadString(reader);
			string kdf = SshPublicKey.ReadString(reader);
			byte[] kdfOptions = PrivateKeyInfo.ReadBlob(reader);
			if (ReadUInt32(reader) != 1)
				throw new CryptographicException("Only OpenSSH private key files with one key are supported.");
			byte[] publicKey = PrivateKeyInfo.ReadBlob(reader);
			byte[] secret = PrivateKeyInfo.ReadBlob(reader);

			if (cipher != "none")
			{
				if (password == null)
					throw new CryptographicException("The key is encrypted and no password was given.");
				if (kdf != "bcrypt")
					throw new CryptographicException("Unsupported key derivation function '" + kdf + "'.");
				var options = new BinaryReader(new MemoryStream(kdfOptions));
				byte[] salt = PrivateKeyInfo.ReadBlob(options);
				secret = Decrypt(cipher, password, salt, (int)ReadUInt32(options), secret);
			}

			reader = new BinaryReader(new MemoryStream(secret));
			if (ReadUInt32(reader) != ReadUInt32(reader))
				throw new CryptographicException("The password is not valid.");
			string keyType = SshPublicKey.ReadString(reader);
			switch (keyType)
			{
				case "ssh-rsa":
					PrivateKeyInfo.ReadBlob(reader);
					PrivateKeyInfo.ReadBlob(reader);
					byte[] d = PrivateKeyInfo.ReadBlob(reader);
					byte[] coefficient = PrivateKeyInfo.ReadBlob(reader);
					byte[] p = PrivateKeyInfo.ReadBlob(reader);
					byte[] q = PrivateKeyInfo.ReadBlob(reader);
					// RsaPrivateKey reads e and n from the public blob and d, p, q, coefficient (in this order) from the private one
					var privateBlob = new MemoryStream();
					foreach (byte[] value in new[] { d, p, q, coefficient })
						SshPublicKey.WriteBlob(privateBlob, value);
					var rsa = new RsaPrivateKey(new BinaryReader(new MemoryStream(publicKey)), new BinaryReader(new MemoryStream(privateBlob.ToArray())));
					return new PrivateKeyInfo(AlgorithmIdentifier.WithNullParameters(KeyOids.Rsa), gxcsx.jbwia(rsa), null, AsymmetricKeyAlgorithmId.RSA);
				case "ssh-ed25519":
					PrivateKeyInfo.ReadBlob(reader);
					// the secret key is the 32-byte seed followed by the public key; PKCS #8 holds the seed as an OCTET STRING
					byte[] seed = PrivateKeyInfo.ReadBlob(reader).AsSpan(0, 32).ToArray();
					var privateKey = new byte[2 + seed.Length];
					privateKey[0] = 0x04;
					privateKey[1] = (byte)seed.Length;
					seed.CopyTo(privateKey, 2);
					return new PrivateKeyInfo(new AlgorithmIdentifier((ObjectIdentifier)KeyOids.Ed25519), privateKey, null, AsymmetricKeyAlgorithmId.EdDsa);
				default:
					string curveOid = SshPublicKey.GetCurveOid(keyType);
					if (curveOid == null)
						throw new CryptographicException("Unsupported SSH key type '" + keyType + "'.");
					SshPublicKey.ReadString(reader);
					byte[] point = PrivateKeyInfo.ReadBlob(reader);
					byte[] scalar = SshPublicKey.Unsigned(PrivateKeyInfo.ReadBlob(reader));
					int size = (point.Length - 1) / 2;
					var parameters = new ECParameters
					{
						Curve = ECCurve.CreateFromValue(curveOid),
						Q = new ECPoint { X = point.AsSpan(1, size).ToArray(), Y = point.AsSpan(1 + size, size).ToArray() },
						D = new byte[size],
					};
					scalar.CopyTo(parameters.D, size - scalar.Length);
					using (ECDsa ecdsa = ECDsa.Create(parameters))
					{
						var info = new PrivateKeyInfo();
						info.ldnyr(ecdsa.ExportPkcs8PrivateKey(), null);
						return info;
					}
			}
		}

		/// <summary>
		/// Decrypts the private part with AES (CTR or CBC) keyed by bcrypt_pbkdf: the derived bytes are the key, then the IV.
		/// </summary>
		private static byte[] Decrypt(string cipher, string password, byte[] salt, int rounds, byte[] data)
		{
			int keySize;
			switch (cipher)
			{
				case "aes128-ctr": case "aes128-cbc": keySize = 16; break;
				case "aes192-ctr": case "aes192-cbc": keySize = 24; break;
				case "aes256-ctr": case "aes256-cbc": keySize = 32; break;
				default: throw new CryptographicException("Unsupported key cipher '" + cipher + "'.");
			}
			byte[] keyAndIv = BcryptPbkdf.DeriveKey(Encoding.UTF8.GetBytes(password), salt, rounds, keySize + 16);
			IBufferedCipher aes = CipherUtilities.GetCipher(cipher.EndsWith("ctr", StringComparison.Ordinal) ? "AES/CTR/NoPadding" : "AES/CBC/NoPadding");
			aes.Init(false, new ParametersWithIV(new KeyParameter(keyAndIv, 0, keySize), keyAndIv, keySize, 16));
			return aes.DoFinal(data);
		}

		private static uint ReadUInt32(BinaryReader reader)
		{
			byte[] value = reader.ReadBytes(4);
			if (value.Length != 4)
				throw new CryptographicException("Invalid OpenSSH private key.");
			return BinaryPrimitives.ReadUInt32BigEndian(value);
		}
	}
}
