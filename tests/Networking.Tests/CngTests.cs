using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using draralor;
using KeyAlgorithms;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;

namespace Networking.Tests
{
	public class CngTests
	{
		static readonly byte[] Hash = SHA256.HashData(Encoding.ASCII.GetBytes("key algorithms"));

		[Fact] // a key loaded through RsaKeyAlgorithm signs what .NET verifies; its public key verifies that signature
		public void RsaKeyAlgorithmLoadsKeysThatSignAndVerify()
		{
			using RSA rsa = RSA.Create(2048);
			var privateKey = new PrivateKeyInfo();
			privateKey.ldnyr(rsa.ExportPkcs8PrivateKey(), null);
			var publicKey = new PublicKeyInfo();
			mmqvf.dqtyf(publicKey, rsa.ExportSubjectPublicKeyInfo());
			var pss = new cyshb { owuht = tqgby.yzwug, zsldd = SignatureHashAlgorithm.SHA256, cgmmk = SignatureHashAlgorithm.SHA256 };

			zkdmy algorithm = RsaKeyAlgorithm.Create("rsa2048");
			using gliiv signer = algorithm.wbgsc(privateKey);
			byte[] signature = ((yjdbv)signer).qjdxc(Hash, pss);
			Assert.True(rsa.VerifyHash(Hash, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pss));

			using gliiv verifier = algorithm.dfrkp(publicKey);
			Assert.True(((yjdbv)verifier).msllk(Hash, signature, pss));
			signature[5] ^= 1;
			Assert.False(((yjdbv)verifier).msllk(Hash, signature, pss));
			Assert.Null(RsaKeyAlgorithm.Create("rsa2050"));
			Assert.Null(RsaKeyAlgorithm.Create("dsa1024"));
		}

		[Fact] // off Windows the BCrypt/CNG registry hands out nothing, so its callers take the portable path
		public void BcryptRegistryIsOffOnLinux()
		{
			Assert.False(OperatingSystem.IsWindows());
			Assert.Null(kwwqv.jdhzy("ecdsa-sha2-nistp256"));
			Assert.Null(qheve.axcbj("rsa2048"));
			Assert.Null(EcCngKeyAlgorithmFactory.Create("ecdsa-sha2-nistp256"));
			Assert.Null(pubjo.ctpsb(rfucv.xlhkf, CipherMode.CBC));
			Assert.Equal(gfant.cmnvg, hchpu.mknxu("ecdh-sha2-nistp256"));
			Assert.Null(sanag.CreateDiffieHellman(2048));
			Assert.False(sanag.IsDiffieHellmanSupported(2048));
		}

		[Fact] // the registry's key descriptions: names parse to key sizes and blob kinds; EC, DSA and DH keys convert to BCrypt blobs and back
		public void RegistryKeyInfoConvertsKeysToBcryptBlobs()
		{
			Assert.Equal(3072, cssyz.cvfem("rsa3072").hbejr.pjggj);
			Assert.Equal("RSAPRIVATEBLOB", cssyz.cvfem("rsa3072").pwssr);
			Assert.Null(zruzp.cjqsn("rsa2050"));
			Assert.Null(zruzp.cjqsn("dsa2048"));

			using ECDsa ecdsa = ECDsa.Create(ECCurve.NamedCurves.nistP256);
			var descriptor = new maaeu("ecdsa-sha2-nistp256", xevvb.fvvzy, rfucv.ewzhk, AsymmetricKeyAlgorithmId.ECDsa);
			dywdu ec = cssyz.vtjgw(descriptor, zruzp.uxsif).gfain;
			var privateKey = new PrivateKeyInfo();
			privateKey.ldnyr(ecdsa.ExportPkcs8PrivateKey(), null);
			byte[] blob = ec.ntpzf(privateKey);
			Assert.Equal("ECS2", Encoding.ASCII.GetString(blob, 0, 4));
			Assert.Equal(8 + 3 * 32, blob.Length);
			using (ECDsa back = ECDsa.Create())
			{
				back.ImportPkcs8PrivateKey(ec.ufnqg(blob).Encode(), out _);
				Assert.Equal(ecdsa.ExportParameters(true).D, back.ExportParameters(true).D);
			}
			var publicKey = new PublicKeyInfo();
			mmqvf.dqtyf(publicKey, ecdsa.ExportSubjectPublicKeyInfo());
			byte[] publicBlob = ec.xyoir(publicKey);
			Assert.Equal("ECS1", Encoding.ASCII.GetString(publicBlob, 0, 4));
			Assert.Equal(ecdsa.ExportSubjectPublicKeyInfo(), ec.ufhbc(publicBlob).Encode());

			using (DSA dsa = DSA.Create(1024))
			{
				dywdu converter = cssyz.cvfem("dsa1024").gfain;
				var dsaKey = new PrivateKeyInfo(dsa.ExportParameters(true));
				byte[] dsaBlob = converter.ntpzf(dsaKey);
				Assert.Equal("DSPV", Encoding.ASCII.GetString(dsaBlob, 0, 4));
				Assert.Equal(dsa.ExportParameters(true).X, converter.ufnqg(dsaBlob).GetDSAParameters().X);
				Assert.Equal(dsaKey.GetPublicKey().Encode(), converter.ufhbc(converter.xyoir(dsaKey.GetPublicKey())).Encode());
			}

			DiffieHellmanParameters group = AsymmetricKeyAlgorithm.wenuu(14);
			group.X = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
			var dh = (yslcq)cssyz.cvfem("dh2048").gfain;
			PrivateKeyInfo dhKey = dh.ufnqg(yslcq.mhxwe(group, true, true));
			DiffieHellmanParameters read = yslcq.ibfze(dh.ntpzf(dhKey));
			Assert.Equal(group.P, read.P);
			Assert.Equal(group.X, read.X.SkipWhile(b => b == 0).ToArray());
			using var portable = new AsymmetricKeyAlgorithm();
			portable.ImportKey(new DiffieHellmanParameters { P = group.P, G = group.G, X = group.X });
			Assert.Equal(portable.pupwm(), yslcq.ubinn(dh.ntpzf(dhKey)).SkipWhile(b => b == 0).ToArray());
		}
	}
}
