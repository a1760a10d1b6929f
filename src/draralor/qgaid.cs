namespace draralor
{
	using System.Collections.Generic;
	using System.Formats.Asn1;
	using Org.BouncyCastle.Crypto.Agreement;
	using Org.BouncyCastle.Crypto.Generators;
	using Org.BouncyCastle.Crypto.Parameters;
	using Org.BouncyCastle.Security;
	using Rebex.Security.Cryptography.Pkcs;

	/// <summary>
	/// Key material for the groups whose keys are imported rather than generated (osunz.ojpdv):
	/// the finite-field groups of RFC 7919, for which each call makes a new key of the group; a
	/// group without material counts as unsupported.
	/// </summary>
	internal static class qgaid
	{
		private static readonly Dictionary<hyeyu, DHParameters> groups = new Dictionary<hyeyu, DHParameters>
		{
			{ hyeyu.dqone, DHStandardGroups.rfc7919_ffdhe2048 },
			{ hyeyu.zvjce, DHStandardGroups.rfc7919_ffdhe3072 },
			{ hyeyu.axpjo, DHStandardGroups.rfc7919_ffdhe4096 },
			{ hyeyu.iugji, DHStandardGroups.rfc7919_ffdhe6144 },
			{ hyeyu.vtxvz, DHStandardGroups.rfc7919_ffdhe8192 },
		};

		/// <summary>
		/// True when key material is registered for the group.
		/// </summary>
		public static bool ptqnl(hyeyu group)
		{
			return groups.ContainsKey(group);
		}

		/// <summary>
		/// A new key of the group (PKCS #8, PKCS #3 parameters), whose public value is as long as
		/// the prime, as the key share needs it (RFC 8446 4.2.8.1).
		/// </summary>
		public static PrivateKeyInfo pbkav(hyeyu group)
		{
			DHParameters parameters = groups[group];
			var generator = new DHKeyPairGenerator();
			generator.Init(new DHKeyGenerationParameters(new SecureRandom(), parameters));
			int length = (parameters.P.BitLength + 7) / 8;
			Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair pair;
			do
			{
				pair = generator.GenerateKeyPair();
			}
			while (((DHPublicKeyParameters)pair.Public).Y.ToByteArrayUnsigned().Length != length);

			var key = new AsnWriter(AsnEncodingRules.DER);
			key.WriteIntegerUnsigned(((DHPrivateKeyParameters)pair.Private).X.ToByteArrayUnsigned());
			var writer = new AsnWriter(AsnEncodingRules.DER);
			using (writer.PushSequence())
			{
				writer.WriteInteger(0);
				using (writer.PushSequence())
				{
					writer.WriteObjectIdentifier(KeyOids.DH);
					using (writer.PushSequence())
					{
						writer.WriteIntegerUnsigned(parameters.P.ToByteArrayUnsigned());
						writer.WriteIntegerUnsigned(parameters.G.ToByteArrayUnsigned());
					}
				}
				writer.WriteOctetString(key.Encode());
			}
			var info = new PrivateKeyInfo();
			info.ldnyr(writer.Encode(), null);
			return info;
		}
	}
}
