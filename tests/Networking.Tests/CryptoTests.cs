using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Formats.Asn1;
using System.Security.Cryptography.X509Certificates;
using Rebex.Security.Certificates;
using System.Text;
using draralor;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;

namespace Networking.Tests
{
	public class CryptoTests
	{
		static string Hex(byte[] data) => Convert.ToHexString(data).ToLowerInvariant();
		static byte[] Bytes(string hex) => Convert.FromHexString(hex);

		[Theory] // RFC 2202 test cases 1 (short key) and 6 (key longer than the block, hashed first)
		[InlineData(0x0b, 16, "Hi There", "9294727a3638bb1c13f48ef8158bfc9d")]
		[InlineData(0xaa, 80, "Test Using Larger Than Block-Size Key - Hash Key First", "6b1ab7fe4bd7bf8f0b62e6ce61b9d0cd")]
		public void HmacMd5MatchesRfc2202(byte keyByte, int keyLength, string data, string expected)
		{
			byte[] key = Enumerable.Repeat(keyByte, keyLength).ToArray();
			Assert.Equal(expected, Hex(new HmacMd5(key).ComputeHash(Encoding.ASCII.GetBytes(data))));
		}
	
		[Fact] // RFC 4253 section 7.2: K1 = HASH(K || H || "A" || session_id), Kn = HASH(K || H || K1 || ... || Kn-1)
		public void SessionKeysMatchRfc4253Derivation()
		{
			byte[] secret = Enumerable.Range(1, 33).Select(i => (byte)(i * 7)).ToArray();
			byte[] exchangeHash = Enumerable.Range(0, 20).Select(i => (byte)(255 - i)).ToArray();
			byte[] sessionId = Enumerable.Range(0, 20).Select(i => (byte)(i * 3)).ToArray();
			byte[] k = new byte[] { 0, 0, 0, 33 }.Concat(secret).ToArray();

			byte[] k1 = SHA1.HashData(k.Concat(exchangeHash).Concat(new[] { (byte)'A' }).Concat(sessionId).ToArray());
			byte[] k2 = SHA1.HashData(k.Concat(exchangeHash).Concat(k1).ToArray());
			byte[] k3 = SHA1.HashData(k.Concat(exchangeHash).Concat(k1).Concat(k2).ToArray());

			var hasher = new HashSecretHasher(HashingAlgorithmId.SHA1, secret);
			byte[] key = hasher.CreateKeyGenerator(exchangeHash, sessionId).DeriveKey('A', 48);
			Assert.Equal(k1.Concat(k2).Concat(k3).Take(48).ToArray(), key);
		}

		[Fact] // RFC 8439 section 2.5.2
		public void Poly1305MatchesRfc8439()
		{
			byte[] message = Encoding.ASCII.GetBytes("Cryptographic Forum Research Group");
			using Poly1305Base poly = Poly1305Base.Create(Bytes("85d6be7857556d337f4452fe42d506a80103808afb0db2fd4abff6af4149f51b"));
			poly.Process(message, 0, 5); // partial blocks are carried over
			poly.Process(message, 5, message.Length - 5);
			Assert.Equal("a8061dc1305136c6c22b8baf0c0127a9", Hex(poly.GetHash()));
		}

		[Theory] // known-answer vectors from the Twofish paper (plaintext all zeros)
		[InlineData("00000000000000000000000000000000", "9f589f5cf6122c32b6bfec2f2ae8c35a")]
		[InlineData("0123456789abcdeffedcba98765432100011223344556677", "cfd1d2e5a9be9cdf501f13b892bd2248")]
		[InlineData("0123456789abcdeffedcba987654321000112233445566778899aabbccddeeff", "37527be0052334b89f0cfccae87cfa20")]
		public void TwofishMatchesKnownAnswers(string key, string expected)
		{
			using var twofish = new TwofishManaged { Mode = CipherMode.ECB, Padding = PaddingMode.None };
			byte[] plain = new byte[16];
			byte[] cipher = twofish.CreateEncryptor(Bytes(key), null).TransformFinalBlock(plain, 0, 16);
			Assert.Equal(expected, Hex(cipher));
			Assert.Equal(plain, twofish.CreateDecryptor(Bytes(key), null).TransformFinalBlock(cipher, 0, 16));
		}

		[Theory]
		[InlineData(CipherMode.CBC, PaddingMode.PKCS7, 80)]
		[InlineData(CipherMode.ECB, PaddingMode.Zeros, 64)]
		public void TwofishRoundTripsWithPadding(CipherMode mode, PaddingMode padding, int cipherLength)
		{
			using var twofish = new TwofishManaged { Mode = mode, Padding = padding };
			byte[] key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
			byte[] iv = Enumerable.Range(100, 16).Select(i => (byte)i).ToArray();
			byte[] plain = Enumerable.Range(0, 64).Select(i => (byte)(i * 3)).ToArray();

			var encrypted = new MemoryStream();
			using (var stream = new CryptoStream(encrypted, twofish.CreateEncryptor(key, iv), CryptoStreamMode.Write))
			{
				stream.Write(plain, 0, 20);
				stream.Write(plain, 20, 44);
			}
			byte[] cipher = encrypted.ToArray();
			Assert.Equal(cipherLength, cipher.Length);

			// the first block is E(P0 xor IV) in CBC, E(P0) in ECB
			byte[] first = plain.Take(16).ToArray();
			if (mode == CipherMode.CBC)
				for (int i = 0; i < 16; i++)
					first[i] ^= iv[i];
			using var ecb = new TwofishManaged { Mode = CipherMode.ECB, Padding = PaddingMode.None };
			Assert.Equal(ecb.CreateEncryptor(key, null).TransformFinalBlock(first, 0, 16), cipher.Take(16).ToArray());

			var decrypted = new MemoryStream();
			using (var stream = new CryptoStream(decrypted, twofish.CreateDecryptor(key, iv), CryptoStreamMode.Write))
			{
				stream.Write(cipher, 0, 32);
				stream.Write(cipher, 32, cipher.Length - 32);
			}
			Assert.Equal(plain, decrypted.ToArray());
		}
	
		internal static string Openssl(string dir, string arguments)
		{
			var start = new ProcessStartInfo("/usr/bin/openssl", arguments) { WorkingDirectory = dir, RedirectStandardError = true, RedirectStandardOutput = true };
			using var process = Process.Start(start);
			string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
			process.WaitForExit();
			Assert.True(process.ExitCode == 0, "openssl " + arguments + ": " + output);
			return output;
		}

		static string TempDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "crypto-" + Guid.NewGuid().ToString("n"))).FullName;

		static PrivateKeyInfo LoadKey(string path, string password = null)
		{
			var key = new PrivateKeyInfo();
			key.ldnyr(File.ReadAllBytes(path), password);
			return key;
		}

		[Theory]
		[InlineData("-algorithm RSA -pkeyopt rsa_keygen_bits:2048")]
		[InlineData("-algorithm EC -pkeyopt ec_paramgen_curve:P-256")]
		[InlineData("-algorithm EC -pkeyopt ec_paramgen_curve:P-384")]
		[InlineData("-algorithm EC -pkeyopt ec_paramgen_curve:P-521")]
		[InlineData("-algorithm ED25519")]
		public void OpensslKeysAreDetectedLoadedAndSign(string generate)
		{
			string dir = TempDir();
			Openssl(dir, "genpkey " + generate + " -out key.pem");
			Openssl(dir, "pkcs8 -topk8 -nocrypt -in key.pem -outform DER -out key.der");
			Openssl(dir, "pkey -in key.pem -pubout -outform DER -out pub.der");
			Openssl(dir, "pkcs8 -topk8 -v2 aes-256-cbc -passout pass:secret -in key.pem -out enc.pem");
			Openssl(dir, "pkcs8 -topk8 -v2 aes-128-cbc -v2prf hmacWithSHA512 -passout pass:secret -in key.pem -outform DER -out enc.der");
			var files = new (string File, PrivateKeyInfo.KeyFormat Format)[]
			{
				("key.pem", PrivateKeyInfo.KeyFormat.Pkcs8), ("key.der", PrivateKeyInfo.KeyFormat.Pkcs8),
				("enc.pem", PrivateKeyInfo.KeyFormat.EncryptedPkcs8), ("enc.der", PrivateKeyInfo.KeyFormat.EncryptedPkcs8),
			}.ToList();
			if (generate.Contains("RSA"))
			{
				Openssl(dir, "rsa -traditional -in key.pem -out raw.pem");
				Openssl(dir, "rsa -traditional -in key.pem -outform DER -out raw.der");
				files.Add(("raw.pem", PrivateKeyInfo.KeyFormat.Raw));
				files.Add(("raw.der", PrivateKeyInfo.KeyFormat.Raw));
			}
			byte[] data = Encoding.ASCII.GetBytes("data signed by the loaded key");
			File.WriteAllBytes(Path.Combine(dir, "data"), data);
			byte[] publicKey = File.ReadAllBytes(Path.Combine(dir, "pub.der"));

			foreach (var (file, format) in files)
			{
				byte[] der = File.ReadAllBytes(Path.Combine(dir, file));
				if (file.EndsWith(".pem"))
					der = Convert.FromBase64String(string.Concat(Encoding.ASCII.GetString(der).Split('\n').Where(l => !l.StartsWith("-----"))));
				Assert.True(KeyFormatProbe.TryDetectFormat(der, der.Length, out var detected, out _, out _), file);
				Assert.Equal(format, detected);

				PrivateKeyInfo key = LoadKey(Path.Combine(dir, file), "secret");
				Assert.Equal(publicKey, key.GetPublicKey().Encode());
				using var algorithm = new AsymmetricKeyAlgorithm();
				algorithm.ImportKey(key);
				byte[] signature = algorithm.SignMessage(data, new SignatureParameters { HashAlgorithm = HashingAlgorithmId.SHA256 });

				if (key.KeyAlgorithm == Rebex.Security.Certificates.KeyAlgorithm.RSA)
				{
					using var rsa = RSA.Create();
					rsa.ImportSubjectPublicKeyInfo(publicKey, out _);
					Assert.True(rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1), file);
				}
				else if (key.KeyAlgorithm == Rebex.Security.Certificates.KeyAlgorithm.ECDsa)
				{
					using var ecdsa = ECDsa.Create();
					ecdsa.ImportSubjectPublicKeyInfo(publicKey, out _);
					Assert.True(ecdsa.VerifyData(data, signature, HashAlgorithmName.SHA256, DSASignatureFormat.Rfc3279DerSequence), file);
				}
				else
				{
					// .NET has no Ed25519, so openssl verifies
					File.WriteAllBytes(Path.Combine(dir, "sig"), signature);
					Assert.Contains("Signature Verified Successfully", Openssl(dir, "pkeyutl -verify -pubin -inkey pub.der -keyform DER -rawin -in data -sigfile sig"));
				}
			}

			Assert.Throws<CryptographicException>(() => LoadKey(Path.Combine(dir, "enc.der"), "wrong"));
		}

		[Theory]
		[InlineData("-algorithm X25519", AsymmetricKeyAlgorithmId.ECDH)]
		[InlineData("-algorithm EC -pkeyopt ec_paramgen_curve:P-256", AsymmetricKeyAlgorithmId.ECDH)]
		[InlineData("-algorithm DH -pkeyopt group:ffdhe2048", AsymmetricKeyAlgorithmId.DiffieHellman)]
		public void LoadedKeysAgreeTheSecretOpensslDerives(string generate, AsymmetricKeyAlgorithmId id)
		{
			string dir = TempDir();
			Openssl(dir, "genpkey " + generate + " -out a.pem");
			Openssl(dir, "genpkey " + generate + " -out b.pem");
			Openssl(dir, "pkey -in b.pem -pubout -out b.pub");
			Openssl(dir, "pkeyutl -derive -inkey a.pem -peerkey b.pub -out secret");

			PrivateKeyInfo own = LoadKey(Path.Combine(dir, "a.pem"));
			own.eykki(id);
			using var algorithm = new AsymmetricKeyAlgorithm();
			algorithm.ImportKey(own);
			var peer = new AsymmetricKeyAlgorithm();
			peer.ImportKey(LoadKey(Path.Combine(dir, "b.pem")));
			Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "secret")), algorithm.zkwhf(peer.pupwm()));
		}
	
		static Certificate LoadCertificate(string dir, string file) =>
			new Certificate(X509CertificateLoader.LoadCertificateFromFile(Path.Combine(dir, file)).RawData);

		[Fact]
		public void CertificateChainsAreValidatedAgainstTrustedRoots()
		{
			string dir = TempDir();
			File.WriteAllText(Path.Combine(dir, "leaf.ext"), "subjectAltName=DNS:localhost\nbasicConstraints=CA:FALSE\n");
			File.WriteAllText(Path.Combine(dir, "ca.cnf"), "[ca]\ndefault_ca=d\n[d]\ndatabase=index.txt\nnew_certs_dir=.\nserial=serial\ndefault_md=sha256\npolicy=p\n[p]\ncommonName=supplied\n");
			File.WriteAllText(Path.Combine(dir, "index.txt"), "");
			File.WriteAllText(Path.Combine(dir, "serial"), "01\n");
			foreach (string ca in new[] { "ca", "other" })
				Openssl(dir, "req -x509 -newkey ec -pkeyopt ec_paramgen_curve:P-256 -nodes -keyout " + ca + ".key -subj /CN=" + ca + " -days 30"
					+ " -addext basicConstraints=critical,CA:TRUE -addext keyUsage=critical,keyCertSign,cRLSign -out " + ca + ".pem");
			Openssl(dir, "req -newkey rsa:2048 -nodes -keyout leaf.key -subj /CN=localhost -out leaf.csr");
			Openssl(dir, "x509 -req -in leaf.csr -CA ca.pem -CAkey ca.key -CAcreateserial -days 30 -extfile leaf.ext -out leaf.pem");
			Openssl(dir, "x509 -req -in leaf.csr -CA other.pem -CAkey other.key -CAcreateserial -days 30 -extfile leaf.ext -out stranger.pem");
			Openssl(dir, "ca -batch -config ca.cnf -cert ca.pem -keyfile ca.key -in leaf.csr -startdate 20200101000000Z -enddate 20200201000000Z -notext -out expired.pem");

			Certificate root = LoadCertificate(dir, "ca.pem");
			using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadWrite);
			store.Add(root.X509);
			try
			{
				var options = ValidationOptions.SkipRevocationCheck;
				var chain = new CertificateChain(LoadCertificate(dir, "leaf.pem"), root);
				Assert.Equal(ValidationStatus.Ok, chain.Validate("localhost", options).Status);
				Assert.True(chain.Validate("localhost", options).Valid);
				Assert.Same(root, chain.RootCertificate);

				// a signature made with the leaf's key by openssl verifies with the certificate
				File.WriteAllText(Path.Combine(dir, "data"), "signed data");
				Openssl(dir, "dgst -sha256 -sigopt rsa_padding_mode:pss -sigopt rsa_pss_saltlen:-1 -sign leaf.key -out data.sig data");
				var pss = new SignatureParameters { HashAlgorithm = HashingAlgorithmId.SHA256, PaddingScheme = SignaturePaddingScheme.Pss };
				byte[] signature = File.ReadAllBytes(Path.Combine(dir, "data.sig"));
				Assert.True(chain.LeafCertificate.VerifyMessage(Encoding.ASCII.GetBytes("signed data"), signature, pss));
				Assert.False(chain.LeafCertificate.VerifyMessage(Encoding.ASCII.GetBytes("other data"), signature, pss));

				ValidationResult wrongName = chain.Validate("example.org", options);
				Assert.False(wrongName.Valid);
				Assert.Equal(ValidationStatus.NameMismatch, wrongName.Status);

				ValidationResult expired = new CertificateChain(LoadCertificate(dir, "expired.pem"), root).Validate("localhost", options);
				Assert.False(expired.Valid);
				Assert.Equal(ValidationStatus.TimeNotValid, expired.Status);

				ValidationResult stranger = new CertificateChain(LoadCertificate(dir, "stranger.pem"), LoadCertificate(dir, "other.pem")).Validate("localhost", options);
				Assert.False(stranger.Valid);
				Assert.Equal(ValidationStatus.RootNotTrusted, stranger.Status);
			}
			finally
			{
				store.Remove(root.X509);
			}
		}
	
		[Fact] // SHA-224: FIPS 180-4 "abc" and RFC 4231 test case 2; an RSA key made without a size
		public void Sha224HashesAndRsaKeyIsGeneratedWithDefaultSize()
		{
			Assert.Equal("23097d223405d8228642a477bda255b32aadbce4bda0b3f7e36c9da7", Hex(HashingAlgorithm.ComputeHash(HashingAlgorithmId.SHA224, Encoding.ASCII.GetBytes("abc"))));
			using (var hmac = new HashingAlgorithm(HashingAlgorithmId.SHA224) { KeyMode = HashingAlgorithmKeyMode.HMAC })
			{
				hmac.SetKey(Encoding.ASCII.GetBytes("Jefe"));
				Assert.Equal("a30e01098bc6dbbf45690f3a7e9e6d0f8bbea2a39e6148008fd05e44", Hex(hmac.ComputeHash(Encoding.ASCII.GetBytes("what do ya want for nothing?"))));
			}

			using var rsa = new AsymmetricKeyAlgorithm();
			rsa.GenerateKey(AsymmetricKeyAlgorithmId.RSA, null);
			var parameters = new SignatureParameters { HashAlgorithm = HashingAlgorithmId.SHA256 };
			byte[] data = Encoding.ASCII.GetBytes("signed by a generated key");
			Assert.True(rsa.VerifyMessage(data, rsa.SignMessage(data, parameters), parameters));
		}

		[Fact]
		public void CrlDistributionPointIsReadFromCertificate()
		{
			string dir = TempDir();
			Openssl(dir, "req -x509 -newkey ec -pkeyopt ec_paramgen_curve:P-256 -nodes -keyout k.pem -subj /CN=x -days 3"
				+ " -addext crlDistributionPoints=URI:http://crl.example.org/ca.crl -out c.pem");
			byte[] extension = X509CertificateLoader.LoadCertificateFromFile(Path.Combine(dir, "c.pem")).Extensions["2.5.29.31"].RawData;
			byte[] first = new AsnReader(extension, AsnEncodingRules.DER).ReadSequence().ReadEncodedValue().ToArray();

			var point = new CrlDistributionPoint();
			mmqvf.dqtyf(point, first);
			Assert.Equal("http://crl.example.org/ca.crl", point.Url);
		}
	}
}
