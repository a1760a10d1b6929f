using System;
using System.Collections.Generic;

namespace Rebex.Net
{
	/// <summary>
	/// Parameters of an SSH session: the algorithms the client offers, in the order it prefers them.
	/// </summary>
	public class SshParameters
	{
		private static readonly string[] KeyExchangeNames = new string[]
		{
			"curve25519-sha256", "curve25519-sha256@libssh.org",
			"ecdh-sha2-nistp256", "ecdh-sha2-nistp384", "ecdh-sha2-nistp521",
			"diffie-hellman-group-exchange-sha256",
			"diffie-hellman-group16-sha512", "diffie-hellman-group18-sha512",
			"diffie-hellman-group14-sha256", "diffie-hellman-group14-sha1",
		};

		private static readonly string[] HostKeyNames = new string[]
		{
			"ssh-ed25519", "ecdsa-sha2-nistp256", "ecdsa-sha2-nistp384", "ecdsa-sha2-nistp521",
			"rsa-sha2-512", "rsa-sha2-256", "ssh-rsa",
		};

		private static readonly string[] EncryptionNames = new string[]
		{
			"aes256-gcm@openssh.com", "aes128-gcm@openssh.com", "chacha20-poly1305@openssh.com",
			"aes256-ctr", "aes192-ctr", "aes128-ctr",
		};

		private static readonly string[] MacNames = new string[]
		{
			"hmac-sha2-256-etm@openssh.com", "hmac-sha2-512-etm@openssh.com", "hmac-sha1-etm@openssh.com",
			"hmac-sha2-256", "hmac-sha2-512", "hmac-sha1",
		};

		private int minimumDiffieHellmanKeySize = 2048;

		/// <summary>
		/// Gets or sets the smallest Diffie-Hellman prime, in bits, the client accepts from a
		/// group exchange.
		/// </summary>
		public int MinimumDiffieHellmanKeySize
		{
			get { return minimumDiffieHellmanKeySize; }
			set { minimumDiffieHellmanKeySize = value; }
		}

		/// <summary>
		/// The host key algorithms offered, those of the two masks only.
		/// </summary>
		internal string[] nymzf(bool includeCertificates, SshHostKeyAlgorithm allowed, SshHostKeyAlgorithm supported)
		{
			var names = new List<string>();
			foreach (string name in HostKeyNames)
			{
				SshHostKeyAlgorithm algorithm = SshCipher.uyewo(name);
				if ((algorithm & allowed & supported) != 0 && (includeCertificates || algorithm != SshHostKeyAlgorithm.Certificate))
					names.Add(name);
			}
			return names.ToArray();
		}

		/// <summary>
		/// The key exchange algorithms offered.
		/// </summary>
		internal string[] rmkcu()
		{
			return (string[])KeyExchangeNames.Clone();
		}

		/// <summary>
		/// The encryption algorithms offered to a server that introduced itself as welcome.
		/// </summary>
		internal string[] jseoj(string welcome)
		{
			return (string[])EncryptionNames.Clone();
		}

		/// <summary>
		/// The MAC algorithms offered to a server that introduced itself as welcome.
		/// </summary>
		internal string[] trthj(string welcome)
		{
			return (string[])MacNames.Clone();
		}

		/// <summary>
		/// The compression algorithms offered.
		/// </summary>
		internal string[] cqioq()
		{
			return new string[] { "none" };
		}
	}
}
