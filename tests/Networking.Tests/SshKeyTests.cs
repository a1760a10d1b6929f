using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Rebex.Net;
using Rebex.Security.Certificates;
using Xunit;

namespace Networking.Tests
{
	public class SshKeyTests
	{
		static readonly byte[] Data = Encoding.ASCII.GetBytes("ssh keys");

		/// <summary>
		/// Runs ssh-keygen with the arguments and returns what it printed.
		/// </summary>
		static string SshKeygen(string arguments)
		{
			var start = new ProcessStartInfo("ssh-keygen", arguments) { RedirectStandardOutput = true, RedirectStandardError = true };
			using (Process process = Process.Start(start))
			{
				string output = process.StandardOutput.ReadToEnd();
				string error = process.StandardError.ReadToEnd();
				process.WaitForExit();
				Assert.True(process.ExitCode == 0, "ssh-keygen " + arguments + ": " + error);
				return output;
			}
		}

		/// <summary>
		/// Makes a key with ssh-keygen in a new temp folder and returns the path of its private key file ("-t rsa", "-t ecdsa -b 384" ...).
		/// </summary>
		static string MakeKey(string type, string passphrase = "", string format = null)
		{
			string folder = Path.Combine(Path.GetTempPath(), "sshkey-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, "id");
			SshKeygen("-q " + type + " -N \"" + passphrase + "\" -C test -f " + path + (format == null ? "" : " -m " + format));
			return path;
		}

		static SshPublicKey ReadPublicKey(string path)
		{
			return new SshPublicKey(Convert.FromBase64String(File.ReadAllText(path + ".pub").Split(' ')[1]));
		}

		static byte[] Blob(params byte[][] fields)
		{
			var stream = new MemoryStream();
			foreach (byte[] field in fields)
			{
				stream.Write(new byte[] { 0, 0, (byte)(field.Length >> 8), (byte)field.Length }, 0, 4);
				stream.Write(field, 0, field.Length);
			}
			return stream.ToArray();
		}

		[Theory] // the fingerprints of a .pub key (SHA-256 base64, MD5 hex) are those ssh-keygen -l prints
		[InlineData("-t rsa")]
		[InlineData("-t ecdsa -b 521")]
		[InlineData("-t ed25519")]
		public void FingerprintIsSshKeygens(string type)
		{
			string path = MakeKey(type);
			SshPublicKey key = ReadPublicKey(path);
			Assert.Contains(" SHA256:" + key.Fingerprint.ToString(SignatureHashAlgorithm.SHA256, true) + " ", SshKeygen("-l -f " + path + ".pub"));
			Assert.Contains(" MD5:" + key.Fingerprint.ToString(SignatureHashAlgorithm.MD5) + " ", SshKeygen("-l -E md5 -f " + path + ".pub"));
		}

		[Theory] // a signature that ssh-keygen made (inside an SSHSIG) verifies with the key from the .pub file; a tampered one, another algorithm's or another key's does not
		[InlineData("-t rsa", "rsa-sha2-512")]
		[InlineData("-t ecdsa -b 256", "ecdsa-sha2-nistp256")]
		[InlineData("-t ecdsa -b 384", "ecdsa-sha2-nistp384")]
		[InlineData("-t ecdsa -b 521", "ecdsa-sha2-nistp521")]
		[InlineData("-t ed25519", "ssh-ed25519")]
		public void PublicKeyVerifiesSshKeygenSignatures(string type, string algorithm)
		{
			string path = MakeKey(type);
			File.WriteAllBytes(path + ".data", Data);
			SshKeygen("-Y sign -n file -f " + path + " " + path + ".data");
			string armored = File.ReadAllText(path + ".data.sig");
			var reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(string.Concat(armored.Split('\n')[1..^2]))));
			Assert.Equal("SSHSIG", Encoding.ASCII.GetString(reader.ReadBytes(6)));
			reader.ReadBytes(4);
			byte[] publicKey = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.ReadBlob(reader);
			string nameSpace = SshPublicKey.ReadString(reader);
			SshPublicKey.ReadString(reader);
			string hash = SshPublicKey.ReadString(reader);
			byte[] signature = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.ReadBlob(reader);
			// what SSHSIG signs
			byte[] signed = Combine(Encoding.ASCII.GetBytes("SSHSIG"), Blob(Encoding.ASCII.GetBytes(nameSpace), new byte[0], Encoding.ASCII.GetBytes(hash), SHA512.HashData(Data)));

			SshPublicKey key = ReadPublicKey(path);
			Assert.Equal(publicKey, key.GetPublicKey());
			Assert.Equal(SshPublicKey.lucpe(algorithm), key.KeyAlgorithm);
			Assert.True(key.rwtql(signed, signature, algorithm));
			if (algorithm == "rsa-sha2-512")
				Assert.False(key.rwtql(signed, signature, "rsa-sha2-256"));
			signature[signature.Length - 3] ^= 1;
			Assert.False(key.rwtql(signed, signature, algorithm));
			signature[signature.Length - 3] ^= 1;
			Assert.False(ReadPublicKey(MakeKey(type)).rwtql(signed, signature, algorithm));
		}

		[Theory] // a key loaded from each format ssh-keygen writes signs data that the key from the .pub file verifies; a tampered signature is refused
		[InlineData("-t rsa -b 2048", null, "rsa-sha2-256")]
		[InlineData("-t ecdsa -b 384", null, "ecdsa-sha2-nistp384")]
		[InlineData("-t ed25519", null, "ssh-ed25519")]
		[InlineData("-t rsa -b 2048", "PEM", "rsa-sha2-512")]
		[InlineData("-t ecdsa -b 256", "PEM", "ecdsa-sha2-nistp256")]
		[InlineData("-t rsa -b 2048", "PKCS8", "ssh-rsa")]
		[InlineData("-t ecdsa -b 521", "PKCS8", "ecdsa-sha2-nistp521")]
		public void PrivateKeySignsWhatPublicKeyVerifies(string type, string format, string algorithm)
		{
			string path = MakeKey(type, "", format);
			var privateKey = new SshPrivateKey(path, null);
			SshPublicKey publicKey = ReadPublicKey(path);
			Assert.Equal(publicKey.GetPublicKey(), privateKey.GetPublicKey());

			byte[] signature = privateKey.CreateSignature(Data, algorithm);
			Assert.True(publicKey.rwtql(Data, signature, algorithm));
			signature[signature.Length - 1] ^= 1;
			Assert.False(publicKey.rwtql(Data, signature, algorithm));
		}

		[Theory] // a key protected by a passphrase (openssh-key-v1 with bcrypt_pbkdf and aes256-ctr; encrypted PKCS #8) loads with it and signs; a wrong or missing passphrase is refused
		[InlineData("-t ed25519", null)]
		[InlineData("-t ecdsa", "PKCS8")]
		public void PassphraseProtectedKeyLoadsOnlyWithItsPassphrase(string type, string format)
		{
			string path = MakeKey(type, "secret phrase", format);
			Assert.Contains(format == null ? "OPENSSH" : "ENCRYPTED", File.ReadAllText(path));
			var privateKey = new SshPrivateKey(path, "secret phrase");
			string algorithm = SshPublicKey.ReadString(new BinaryReader(new MemoryStream(privateKey.GetPublicKey())));
			Assert.True(ReadPublicKey(path).rwtql(Data, privateKey.CreateSignature(Data, algorithm), algorithm));

			Assert.ThrowsAny<CryptographicException>(() => new SshPrivateKey(path, "secret phrasE"));
			Assert.ThrowsAny<CryptographicException>(() => new SshPrivateKey(path, null));
		}

		static byte[] Combine(byte[] first, byte[] second)
		{
			var all = new byte[first.Length + second.Length];
			first.CopyTo(all, 0);
			second.CopyTo(all, first.Length);
			return all;
		}
	}
}
