using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	/// <summary>
	/// Converts the elliptic curve keys of one registry algorithm (<see cref="maaeu"/>) between PKCS #8/SubjectPublicKeyInfo
	/// and the BCrypt ECC blobs (see <see cref="aqahe"/>).
	/// </summary>
	internal class bfuju : dywdu
	{
		private readonly maaeu algorithm;
		private readonly int coordinateSize;
		private readonly string curveOid;
		private readonly bool compact;

		public bfuju(maaeu algorithm, zruzp keySize)
		{
			if (algorithm == null)
				throw new ArgumentNullException("algorithm");
			this.algorithm = algorithm;
			coordinateSize = keySize.uuopu;
			curveOid = GetCurveOid(algorithm.voxqv);
			compact = algorithm.voxqv.EndsWith("curve25519", StringComparison.Ordinal);
		}

		public byte[] ntpzf(PrivateKeyInfo privateKeyInfo)
		{
			return aqahe.opjwq(privateKeyInfo.PrivateKeyBytes, aqahe.hfcjb(algorithm.ravxi), coordinateSize);
		}

		public PrivateKeyInfo ufnqg(byte[] keyBlob)
		{
			return new PrivateKeyInfo(AlgorithmIdentifier.ujupx((ObjectIdentifier)KeyOids.EC, (ObjectIdentifier)curveOid), aqahe.uqkoz(keyBlob), null, algorithm.jbwrk);
		}

		public byte[] xyoir(PublicKeyInfo publicKeyInfo)
		{
			return aqahe.qknem(publicKeyInfo.ToBytes(), aqahe.dqxmo(algorithm.ravxi), coordinateSize, compact);
		}

		public PublicKeyInfo ufhbc(byte[] keyBlob)
		{
			return new PublicKeyInfo(AlgorithmIdentifier.ujupx((ObjectIdentifier)KeyOids.EC, (ObjectIdentifier)curveOid), aqahe.tdsqm(keyBlob, compact));
		}

		private static string GetCurveOid(string name)
		{
			string curve = name.Substring(name.LastIndexOf('-') + 1);
			switch (curve)
			{
				case "nistp256": return "1.2.840.10045.3.1.7";
				case "nistp384": return "1.3.132.0.34";
				case "nistp521": return "1.3.132.0.35";
				case "brainpoolp256r1": return "1.3.36.3.3.2.8.1.1.7";
				case "brainpoolp384r1": return "1.3.36.3.3.2.8.1.1.11";
				case "brainpoolp512r1": return "1.3.36.3.3.2.8.1.1.13";
				case "secp256k1": return "1.3.132.0.10";
				case "curve25519": return KeyOids.X25519;
				default: throw new CryptographicException("Unsupported curve.");
			}
		}
	}
}
