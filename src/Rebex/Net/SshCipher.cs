using System;
using Rebex.Security.Cryptography;

namespace Rebex.Net
{
	/// <summary>
	/// The algorithms an SSH session negotiated.
	/// </summary>
	public class SshCipher
	{
		private readonly string keyExchange;
		private readonly string hostKey;
		private readonly string encryptor;
		private readonly string decryptor;
		private readonly string encryptorMac;
		private readonly string decryptorMac;

		internal SshCipher(string keyExchange, string hostKey, string encryptor, string decryptor, string encryptorMac, string decryptorMac)
		{
			this.keyExchange = keyExchange;
			this.hostKey = hostKey;
			this.encryptor = encryptor;
			this.decryptor = decryptor;
			this.encryptorMac = encryptorMac;
			this.decryptorMac = decryptorMac;
		}

		public override string ToString()
		{
			return string.Format("SSH 2.0, {0}, {1}, {2}/{3}, {4}/{5}", keyExchange, hostKey, encryptor, decryptor, encryptorMac ?? "aead", decryptorMac ?? "aead");
		}

		/// <summary>
		/// Describes a key exchange algorithm: type is a Diffie-Hellman group number (0 for group
		/// exchange, -1 for an elliptic curve, named by dhGroup, explicitGroup bits).
		/// </summary>
		internal static SshKeyExchangeAlgorithm yesnh(string name, out HashingAlgorithmId hash, out int type, out int explicitGroup, out string dhGroup)
		{
			hash = HashingAlgorithmId.SHA256;
			type = 0;
			explicitGroup = 0;
			dhGroup = null;
			switch (name)
			{
				case "diffie-hellman-group1-sha1":
					hash = HashingAlgorithmId.SHA1; type = 1; return SshKeyExchangeAlgorithm.DiffieHellmanGroup1SHA1;
				case "diffie-hellman-group14-sha1":
					hash = HashingAlgorithmId.SHA1; type = 14; return SshKeyExchangeAlgorithm.DiffieHellmanGroup14SHA1;
				case "diffie-hellman-group14-sha256":
					type = 14; return SshKeyExchangeAlgorithm.DiffieHellmanOakleyGroupSHA256;
				case "diffie-hellman-group16-sha512":
					hash = HashingAlgorithmId.SHA512; type = 16; return SshKeyExchangeAlgorithm.DiffieHellmanOakleyGroupSHA512;
				case "diffie-hellman-group18-sha512":
					hash = HashingAlgorithmId.SHA512; type = 18; return SshKeyExchangeAlgorithm.DiffieHellmanOakleyGroupSHA512;
				case "diffie-hellman-group-exchange-sha1":
					hash = HashingAlgorithmId.SHA1; return SshKeyExchangeAlgorithm.DiffieHellmanGroupExchangeSHA1;
				case "diffie-hellman-group-exchange-sha256":
					return SshKeyExchangeAlgorithm.DiffieHellmanGroupExchangeSHA256;
				case "ecdh-sha2-nistp256":
					type = -1; dhGroup = "nistp256"; explicitGroup = 256; return SshKeyExchangeAlgorithm.ECDiffieHellmanNistP256;
				case "ecdh-sha2-nistp384":
					hash = HashingAlgorithmId.SHA384; type = -1; dhGroup = "nistp384"; explicitGroup = 384; return SshKeyExchangeAlgorithm.ECDiffieHellmanNistP384;
				case "ecdh-sha2-nistp521":
					hash = HashingAlgorithmId.SHA512; type = -1; dhGroup = "nistp521"; explicitGroup = 521; return SshKeyExchangeAlgorithm.ECDiffieHellmanNistP521;
				case "curve25519-sha256":
				case "curve25519-sha256@libssh.org":
					type = -1; dhGroup = "curve25519"; explicitGroup = 256; return SshKeyExchangeAlgorithm.Curve25519;
				default:
					return SshKeyExchangeAlgorithm.None;
			}
		}

		/// <summary>
		/// Gets the host key algorithm a signature algorithm name belongs to.
		/// </summary>
		internal static SshHostKeyAlgorithm uyewo(string name)
		{
			switch (name)
			{
				case "ssh-rsa":
				case "rsa-sha2-256":
				case "rsa-sha2-512":
					return SshHostKeyAlgorithm.RSA;
				case "ssh-dss":
					return SshHostKeyAlgorithm.DSS;
				case "ssh-ed25519":
					return SshHostKeyAlgorithm.ED25519;
				case "ecdsa-sha2-nistp256":
					return SshHostKeyAlgorithm.ECDsaNistP256;
				case "ecdsa-sha2-nistp384":
					return SshHostKeyAlgorithm.ECDsaNistP384;
				case "ecdsa-sha2-nistp521":
					return SshHostKeyAlgorithm.ECDsaNistP521;
				default:
					if (name != null && name.StartsWith("x509v3-", StringComparison.Ordinal))
						return SshHostKeyAlgorithm.Certificate;
					return SshHostKeyAlgorithm.None;
			}
		}
	}
}
