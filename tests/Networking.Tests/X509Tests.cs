using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using draralor;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;

namespace Networking.Tests
{
	public class X509Tests
	{
		static string TempDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "x509-" + Guid.NewGuid().ToString("n"))).FullName;

		/// <summary>
		/// A CA (ca.pem, ca.key) with openssl's "ca" configuration in <paramref name="dir"/>, and a leaf for localhost signed by it (leaf.pem, serial 1000).
		/// </summary>
		static void MakeCa(string dir)
		{
			File.WriteAllText(Path.Combine(dir, "ca.cnf"), "[ca]\ndefault_ca=d\n[d]\ndatabase=index.txt\nnew_certs_dir=.\nserial=serial\ncrlnumber=crlnumber\n"
				+ "default_md=sha256\ndefault_crl_days=7\npolicy=p\n[p]\ncommonName=supplied\n");
			File.WriteAllText(Path.Combine(dir, "index.txt"), "");
			File.WriteAllText(Path.Combine(dir, "serial"), "1000\n");
			File.WriteAllText(Path.Combine(dir, "crlnumber"), "01\n");
			File.WriteAllText(Path.Combine(dir, "leaf.ext"), "subjectAltName=DNS:localhost\nbasicConstraints=CA:FALSE\n");
			CryptoTests.Openssl(dir, "req -x509 -newkey ec -pkeyopt ec_paramgen_curve:P-256 -nodes -keyout ca.key -subj /CN=Test_CA -days 30"
				+ " -addext basicConstraints=critical,CA:TRUE -addext keyUsage=critical,keyCertSign,cRLSign -out ca.pem");
			CryptoTests.Openssl(dir, "req -newkey ec -pkeyopt ec_paramgen_curve:P-256 -nodes -keyout leaf.key -subj /CN=localhost -out leaf.csr");
			CryptoTests.Openssl(dir, "ca -batch -config ca.cnf -cert ca.pem -keyfile ca.key -in leaf.csr -days 30 -extfile leaf.ext -notext -out leaf.pem");
		}

		[Fact]
		public void RevocationListFromOpensslIsRead()
		{
			string dir = TempDir();
			MakeCa(dir);
			CryptoTests.Openssl(dir, "ca -config ca.cnf -cert ca.pem -keyfile ca.key -revoke leaf.pem");
			CryptoTests.Openssl(dir, "ca -config ca.cnf -cert ca.pem -keyfile ca.key -gencrl -out ca.crl");
			CryptoTests.Openssl(dir, "crl -in ca.crl -outform DER -out ca.der");
			byte[] crl = File.ReadAllBytes(Path.Combine(dir, "ca.der"));

			// the lists travel as a SET OF CertificateList (as in CMS SignedData)
			byte[] set = new byte[4 + crl.Length];
			set[0] = 0x31; set[1] = 0x82; set[2] = (byte)(crl.Length >> 8); set[3] = (byte)crl.Length;
			crl.CopyTo(set, 4);
			var lists = new CertificateRevocationListCollection();
			mmqvf.dqtyf(lists, set);

			CertificateRevocationList list = Assert.Single(lists);
			Assert.Equal("CN=Test_CA", list.Issuer.ToString());
			Assert.Equal(7, (list.NextUpdate - list.ThisUpdate).TotalDays, 3);
			RevokedCertificate revoked = Assert.Single(list.RevokedCertificates);
			Assert.Equal(new byte[] { 0x10, 0x00 }, revoked.SerialNumber);
			Assert.True(Math.Abs((DateTime.UtcNow - revoked.RevocationDate).TotalMinutes) < 5);

			// a list whose signature is missing is refused
			var reader = new System.Formats.Asn1.AsnReader(crl, System.Formats.Asn1.AsnEncodingRules.DER).ReadSequence();
			byte[] body = reader.ReadEncodedValue().ToArray();
			var writer = new System.Formats.Asn1.AsnWriter(System.Formats.Asn1.AsnEncodingRules.DER);
			using (writer.PushSetOf())
			using (writer.PushSequence())
				writer.WriteEncodedValue(body);
			Assert.Throws<System.Security.Cryptography.CryptographicException>(() => mmqvf.dqtyf(new CertificateRevocationListCollection(), writer.Encode()));
		}

		static Certificate Load(string dir, string file) =>
			new Certificate(X509CertificateLoader.LoadCertificateFromFile(Path.Combine(dir, file)).RawData);

		[Fact]
		public void FtpSessionVerifierCachesTheAcceptedServerCertificate()
		{
			string dir = TempDir();
			MakeCa(dir);
			CryptoTests.Openssl(dir, "req -x509 -newkey ec -pkeyopt ec_paramgen_curve:P-256 -nodes -keyout other.key -subj /CN=Other -days 30 -out other.pem");
			CryptoTests.Openssl(dir, "x509 -req -in leaf.csr -CA other.pem -CAkey other.key -CAcreateserial -days 30 -extfile leaf.ext -out stranger.pem");
			Certificate root = Load(dir, "ca.pem");
			var trusted = new CertificateChain(Load(dir, "leaf.pem"), root);
			var untrusted = new CertificateChain(Load(dir, "stranger.pem"), Load(dir, "other.pem"));

			var ftp = new Ftp();
			ftp.Settings.SslServerCertificateValidationOptions = ValidationOptions.SkipRevocationCheck;
			ICertificateVerifier verifier = ftp.Settings.dqvuv(null, ftp, "localhost", null).CertificateVerifier;
			using var socket = new TlsSocket();
			using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
			{
				store.Open(OpenFlags.ReadWrite);
				store.Add(root.X509);
				try
				{
					Assert.Equal(TlsCertificateAcceptance.Accept, verifier.Verify(socket, "localhost", trusted));
				}
				finally
				{
					store.Remove(root.X509);
				}
			}
			// the root is no longer trusted: the data connection's check is answered from the cache
			Assert.Equal(TlsCertificateAcceptance.Accept, verifier.Verify(socket, "localhost", trusted));
			Assert.Equal(TlsCertificateAcceptance.UnknownAuthority, verifier.Verify(socket, "localhost", untrusted));

			// the session's ValidatingCertificate event decides before the verifier
			ftp.ValidatingCertificate += (sender, e) => e.Accept();
			Assert.Equal(TlsCertificateAcceptance.Accept, verifier.Verify(socket, "localhost", untrusted));

			// accepting all certificates in the settings skips the checks
			var trusting = new Ftp();
			trusting.Settings.SslAcceptAllCertificates = true;
			Assert.Equal(TlsCertificateAcceptance.Accept, trusting.Settings.dqvuv(null, trusting, "localhost", null).CertificateVerifier.Verify(socket, "localhost", untrusted));
		}

		[Fact]
		public void ClientCertificateIsChosenByTheServersAuthorities()
		{
			string dir = TempDir();
			MakeCa(dir);
			CryptoTests.Openssl(dir, "req -x509 -newkey ec -pkeyopt ec_paramgen_curve:P-256 -nodes -keyout own.key -subj /CN=Own -days 30 -out own.pem");
			var leaf = new Certificate(X509Certificate2.CreateFromPemFile(Path.Combine(dir, "leaf.pem"), Path.Combine(dir, "leaf.key")));
			var own = new Certificate(X509Certificate2.CreateFromPemFile(Path.Combine(dir, "own.pem"), Path.Combine(dir, "own.key")));
			ICertificateRequestHandler handler = CertificateRequestHandler.CreateRequestHandler(new CertificateCollection { Load(dir, "ca.pem"), own, leaf });

			// the CA's certificate has no private key; of the others only the leaf was issued by Test_CA
			CertificateChain chain = handler.Request(null, new[] { new DistinguishedName("CN=Test_CA") });
			Assert.Equal(leaf.Thumbprint, chain.LeafCertificate.Thumbprint);
			// openssl encodes CN=Own as a UTF8String, .NET as a PrintableString: the same name
			Assert.Equal(own.Thumbprint, handler.Request(null, new[] { new DistinguishedName("CN=Own") }).LeafCertificate.Thumbprint);
			// no issuers named: the first with a private key
			Assert.Equal(own.Thumbprint, handler.Request(null, null).LeafCertificate.Thumbprint);
			// nothing fits: no certificate
			Assert.Null(handler.Request(null, new[] { new DistinguishedName("CN=Nobody") }));
		}
	}
}
