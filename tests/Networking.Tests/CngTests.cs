using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using draralor;
using KeyAlgorithms;
using Rebex.Security.Certificates;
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
	}
}
