using System;
using System.Formats.Asn1;
using System.Numerics;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	/// <summary>
	/// Converts Diffie-Hellman keys between <see cref="DiffieHellmanParameters"/>, PKCS #3 keys in PKCS #8/SubjectPublicKeyInfo
	/// and the BCrypt blob (BCRYPT_DH_KEY_BLOB: magic, key length, then p, g, y and for a private key x, each as long as p).
	/// </summary>
	internal class yslcq : dywdu
	{
		private const int PublicMagic = 0x42504844;  // "DHPB"
		private const int PrivateMagic = 0x56504844; // "DHPV"

		/// <summary>
		/// Makes a blob; with <paramref name="pad"/> the values are padded to the length of p.
		/// </summary>
		public static byte[] mhxwe(DiffieHellmanParameters parameters, bool includePrivate, bool pad)
		{
			int size = parameters.P.Length;
			var writer = new estfw();
			writer.tuhbq(includePrivate ? PrivateMagic : PublicMagic);
			writer.tuhbq(size);
			writer.rhmls(parameters.P);
			writer.rhmls(Fit(parameters.G, size, pad));
			writer.rhmls(Fit(parameters.Y ?? new byte[0], size, pad));
			if (includePrivate)
				writer.rhmls(Fit(parameters.X, size, pad));
			return writer.mtbyb();
		}

		/// <summary>
		/// Reads the group and the public value of a blob.
		/// </summary>
		public static DiffieHellmanParameters uzznt(byte[] keyBlob)
		{
			return Read(keyBlob, false);
		}

		/// <summary>
		/// Reads the group, the public and the private value of a private key blob.
		/// </summary>
		public static DiffieHellmanParameters ibfze(byte[] keyBlob)
		{
			return Read(keyBlob, true);
		}

		/// <summary>
		/// Gets the public value of a blob.
		/// </summary>
		public static byte[] ubinn(byte[] keyBlob)
		{
			return Read(keyBlob, false).Y;
		}

		public byte[] ntpzf(PrivateKeyInfo privateKeyInfo)
		{
			var parameters = ReadGroup(privateKeyInfo.Algorithm.ParameterBytes);
			parameters.X = new AsnReader(privateKeyInfo.PrivateKeyBytes, AsnEncodingRules.BER).ReadIntegerBytes().ToArray();
			parameters.X = Trim(parameters.X);
			parameters.Y = Unsigned(BigInteger.ModPow(Number(parameters.G), Number(parameters.X), Number(parameters.P)));
			return mhxwe(parameters, true, true);
		}

		public PrivateKeyInfo ufnqg(byte[] keyBlob)
		{
			DiffieHellmanParameters parameters = ibfze(keyBlob);
			var writer = new AsnWriter(AsnEncodingRules.DER);
			using (writer.PushSequence())
			{
				writer.WriteInteger(0);
				WriteAlgorithm(writer, parameters);
				var key = new AsnWriter(AsnEncodingRules.DER);
				key.WriteIntegerUnsigned(Trim(parameters.X));
				writer.WriteOctetString(key.Encode());
			}
			var privateKey = new PrivateKeyInfo();
			privateKey.ldnyr(writer.Encode(), null);
			return privateKey;
		}

		public byte[] xyoir(PublicKeyInfo publicKeyInfo)
		{
			var parameters = ReadGroup(publicKeyInfo.Algorithm.ParameterBytes);
			parameters.Y = Trim(new AsnReader(publicKeyInfo.ToBytes(), AsnEncodingRules.BER).ReadIntegerBytes().ToArray());
			return mhxwe(parameters, false, true);
		}

		public PublicKeyInfo ufhbc(byte[] keyBlob)
		{
			DiffieHellmanParameters parameters = uzznt(keyBlob);
			var writer = new AsnWriter(AsnEncodingRules.DER);
			using (writer.PushSequence())
			{
				WriteAlgorithm(writer, parameters);
				var key = new AsnWriter(AsnEncodingRules.DER);
				key.WriteIntegerUnsigned(Trim(parameters.Y));
				writer.WriteBitString(key.Encode());
			}
			var publicKey = new PublicKeyInfo();
			mmqvf.dqtyf(publicKey, writer.Encode());
			return publicKey;
		}

		private static void WriteAlgorithm(AsnWriter writer, DiffieHellmanParameters parameters)
		{
			using (writer.PushSequence())
			{
				writer.WriteObjectIdentifier(KeyOids.DH);
				using (writer.PushSequence())
				{
					writer.WriteIntegerUnsigned(Trim(parameters.P));
					writer.WriteIntegerUnsigned(Trim(parameters.G));
				}
			}
		}

		private static DiffieHellmanParameters ReadGroup(byte[] parameters)
		{
			AsnReader group = new AsnReader(parameters, AsnEncodingRules.BER).ReadSequence();
			return new DiffieHellmanParameters
			{
				P = Trim(group.ReadIntegerBytes().ToArray()),
				G = Trim(group.ReadIntegerBytes().ToArray()),
			};
		}

		private static DiffieHellmanParameters Read(byte[] keyBlob, bool isPrivate)
		{
			if (keyBlob == null)
				throw new ArgumentNullException("keyBlob");
			var reader = new estfw(keyBlob);
			int magic = reader.lywwb();
			if (magic != PrivateMagic && (isPrivate || magic != PublicMagic))
				throw new CryptographicException("Unexpected BCRYPT_DH_KEY_BLOB.");
			int size = reader.lywwb();
			var parameters = new DiffieHellmanParameters
			{
				P = reader.apvlw(size),
				G = reader.apvlw(size),
				Y = reader.apvlw(size),
			};
			if (isPrivate)
				parameters.X = reader.apvlw(size);
			return parameters;
		}

		private static byte[] Fit(byte[] value, int size, bool pad)
		{
			value = Trim(value);
			if (!pad || value.Length >= size)
				return value;
			var padded = new byte[size];
			value.CopyTo(padded, size - value.Length);
			return padded;
		}

		private static byte[] Trim(byte[] value)
		{
			int start = 0;
			while (start < value.Length - 1 && value[start] == 0)
				start++;
			return start == 0 ? value : value.AsSpan(start).ToArray();
		}

		private static BigInteger Number(byte[] value)
		{
			return new BigInteger(value, true, true);
		}

		private static byte[] Unsigned(BigInteger value)
		{
			return value.ToByteArray(true, true);
		}
	}
}
