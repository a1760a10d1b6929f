using System.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// Converts DSA keys of more than 1024 bits (FIPS 186-3) between PKCS #8/SubjectPublicKeyInfo and the BCrypt blob
	/// (BCRYPT_DSA_KEY_BLOB_V2: magic, key length, hash, version, seed and group lengths, count, then seed, q, p, g, y and for a
	/// private key x).
	/// </summary>
	internal class xxxxq : algnn
	{
		protected override byte[] Write(DSAParameters parameters, bool isPrivate)
		{
			int size = parameters.P.Length;
			int groupSize = parameters.Q.Length;
			int seedLength = parameters.Seed != null && parameters.Seed.Length != 0 ? parameters.Seed.Length : groupSize;
			var writer = new estfw();
			writer.tuhbq(isPrivate ? 0x32565044 : 0x32425044); // "DPV2", "DPB2"
			writer.tuhbq(size);
			writer.tuhbq(groupSize >= 32 ? 1 : 0);             // DSA_HASH_ALGORITHM_SHA256 or _SHA1
			writer.tuhbq(1);                                  // DSA_FIPS186_3
			writer.tuhbq(seedLength);
			writer.tuhbq(groupSize);
			WriteCountAndSeed(writer, parameters, seedLength);
			writer.rhmls(parameters.Q);
			WriteValues(writer, parameters, size, isPrivate ? groupSize : 0);
			return writer.mtbyb();
		}

		protected override DSAParameters Read(byte[] keyBlob, bool isPrivate)
		{
			var reader = new estfw(keyBlob);
			int magic = reader.lywwb();
			if (magic != 0x32565044 && (isPrivate || magic != 0x32425044))
				throw new CryptographicException("Unexpected BCRYPT_DSA_KEY_BLOB_V2.");
			int size = reader.lywwb();
			reader.lywwb();
			reader.lywwb();
			int seedLength = reader.lywwb();
			int groupSize = reader.lywwb();
			var parameters = new DSAParameters();
			ReadCountAndSeed(reader, ref parameters, seedLength);
			parameters.Q = reader.apvlw(groupSize);
			ReadValues(reader, ref parameters, size, isPrivate ? groupSize : 0);
			return parameters;
		}
	}
}
