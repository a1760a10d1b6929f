using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	/// <summary>
	/// Converts DSA keys of up to 1024 bits between PKCS #8/SubjectPublicKeyInfo and the BCrypt blob (BCRYPT_DSA_KEY_BLOB: magic,
	/// key length, count, seed, q, then p, g, y and for a private key x).
	/// </summary>
	internal class algnn : dywdu
	{
		public byte[] ntpzf(PrivateKeyInfo privateKeyInfo)
		{
			return Write(privateKeyInfo.GetDSAParameters(), true);
		}

		public PrivateKeyInfo ufnqg(byte[] keyBlob)
		{
			return new PrivateKeyInfo(Read(keyBlob, true));
		}

		public byte[] xyoir(PublicKeyInfo publicKeyInfo)
		{
			using (DSA dsa = DSA.Create())
			{
				dsa.ImportSubjectPublicKeyInfo(publicKeyInfo.Encode(), out _);
				return Write(dsa.ExportParameters(false), false);
			}
		}

		public PublicKeyInfo ufhbc(byte[] keyBlob)
		{
			return new PublicKeyInfo(Read(keyBlob, false));
		}

		protected virtual byte[] Write(DSAParameters parameters, bool isPrivate)
		{
			int size = parameters.P.Length;
			var writer = new estfw();
			writer.tuhbq(isPrivate ? 0x56505344 : 0x42505344); // "DSPV", "DSPB"
			writer.tuhbq(size);
			WriteCountAndSeed(writer, parameters, 20);
			writer.rhmls(Fit(parameters.Q, 20));
			WriteValues(writer, parameters, size, isPrivate ? 20 : 0);
			return writer.mtbyb();
		}

		protected virtual DSAParameters Read(byte[] keyBlob, bool isPrivate)
		{
			var reader = new estfw(keyBlob);
			int magic = reader.lywwb();
			if (magic != 0x56505344 && (isPrivate || magic != 0x42505344))
				throw new CryptographicException("Unexpected BCRYPT_DSA_KEY_BLOB.");
			int size = reader.lywwb();
			var parameters = new DSAParameters();
			ReadCountAndSeed(reader, ref parameters, 20);
			parameters.Q = reader.apvlw(20);
			ReadValues(reader, ref parameters, size, isPrivate ? 20 : 0);
			return parameters;
		}

		/// <summary>
		/// Writes the counter and the seed; a key without them gets the counter 0xFFFFFFFF, which tells BCrypt not to check them.
		/// </summary>
		protected static void WriteCountAndSeed(estfw writer, DSAParameters parameters, int seedLength)
		{
			bool hasSeed = parameters.Seed != null && parameters.Seed.Length == seedLength;
			int counter = hasSeed ? parameters.Counter : -1;
			writer.rhmls(new[] { (byte)(counter >> 24), (byte)(counter >> 16), (byte)(counter >> 8), (byte)counter });
			writer.rhmls(hasSeed ? parameters.Seed : new byte[seedLength]);
		}

		protected static void ReadCountAndSeed(estfw reader, ref DSAParameters parameters, int seedLength)
		{
			byte[] count = reader.apvlw(4);
			byte[] seed = reader.apvlw(seedLength);
			int counter = (count[0] << 24) | (count[1] << 16) | (count[2] << 8) | count[3];
			if (counter != -1)
			{
				parameters.Counter = counter;
				parameters.Seed = seed;
			}
		}

		protected static void WriteValues(estfw writer, DSAParameters parameters, int size, int privateLength)
		{
			writer.rhmls(parameters.P);
			writer.rhmls(Fit(parameters.G, size));
			writer.rhmls(Fit(parameters.Y, size));
			if (privateLength != 0)
				writer.rhmls(Fit(parameters.X, privateLength));
		}

		protected static void ReadValues(estfw reader, ref DSAParameters parameters, int size, int privateLength)
		{
			parameters.P = reader.apvlw(size);
			parameters.G = reader.apvlw(size);
			parameters.Y = reader.apvlw(size);
			if (privateLength != 0)
				parameters.X = reader.apvlw(privateLength);
		}

		protected static byte[] Fit(byte[] value, int size)
		{
			if (value.Length == size)
				return value;
			var fitted = new byte[size];
			int count = Math.Min(value.Length, size);
			Array.Copy(value, value.Length - count, fitted, size - count, count);
			return fitted;
		}
	}
}
