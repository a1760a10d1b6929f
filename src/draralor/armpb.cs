using System;
using Rebex.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// Algorithm names and their parameters.
	/// </summary>
	internal static class armpb
	{
		/// <summary>
		/// The hashing algorithm of the given name ("SHA256", "sha384", ...).
		/// </summary>
		public static HashingAlgorithmId lcngy(string name)
		{
			return (HashingAlgorithmId)Enum.Parse(typeof(HashingAlgorithmId), name, true);
		}

		/// <summary>
		/// Gets the parameters of an ECDSA or ECDH algorithm on a NIST curve, named as SSH does ("ecdsa-sha2-nistp256") or as
		/// CNG does ("ECDSA_P256"): the SSH name, the curve OID, the signature, coordinate and hash sizes and the hash algorithm.
		/// </summary>
		public static bool mtwta(string name, out string keyAlgorithmName, out AsymmetricKeyAlgorithmId algorithmId, out string curveOid,
			out int signatureSizeInBytes, out int publicKeySizeInBytes, out int hashSizeInBytes, out HashingAlgorithmId hashAlgorithm)
		{
			keyAlgorithmName = null;
			algorithmId = 0;
			curveOid = null;
			signatureSizeInBytes = publicKeySizeInBytes = hashSizeInBytes = 0;
			hashAlgorithm = 0;
			if (name == null)
				return false;

			string curve;
			if (name.StartsWith("ecdsa-sha2-nistp", StringComparison.Ordinal) || name.StartsWith("ECDSA_P", StringComparison.Ordinal))
				algorithmId = AsymmetricKeyAlgorithmId.ECDsa;
			else if (name.StartsWith("ecdh-sha2-nistp", StringComparison.Ordinal) || name.StartsWith("ECDH_P", StringComparison.Ordinal))
				algorithmId = AsymmetricKeyAlgorithmId.ECDH;
			else
				return false;
			curve = name.Substring(name.LastIndexOfAny(new[] { 'p', 'P' }) + 1);

			switch (curve)
			{
				case "256":
					curveOid = "1.2.840.10045.3.1.7";
					publicKeySizeInBytes = 32;
					hashAlgorithm = HashingAlgorithmId.SHA256;
					hashSizeInBytes = 32;
					break;
				case "384":
					curveOid = "1.3.132.0.34";
					publicKeySizeInBytes = 48;
					hashAlgorithm = HashingAlgorithmId.SHA384;
					hashSizeInBytes = 48;
					break;
				case "521":
					curveOid = "1.3.132.0.35";
					publicKeySizeInBytes = 66;
					hashAlgorithm = HashingAlgorithmId.SHA512;
					hashSizeInBytes = 64;
					break;
				default:
					return false;
			}
			signatureSizeInBytes = 2 * publicKeySizeInBytes;
			keyAlgorithmName = (algorithmId == AsymmetricKeyAlgorithmId.ECDsa ? "ecdsa" : "ecdh") + "-sha2-nistp" + curve;
			return true;
		}

		/// <summary>
		/// The name of a checksum algorithm in the SFTP "check-file" extension.
		/// </summary>
		public static string xgiuv(Rebex.IO.ChecksumAlgorithm algorithm)
		{
			switch (algorithm)
			{
				case Rebex.IO.ChecksumAlgorithm.CRC32: return "crc32";
				case Rebex.IO.ChecksumAlgorithm.MD5: return "md5";
				case Rebex.IO.ChecksumAlgorithm.SHA1: return "sha1";
				default: throw zjdis.cpbwk("algorithm", algorithm, "Argument is out of range of valid values.");
			}
		}

		/// <summary>
		/// The "check-file" names of every checksum algorithm, strongest first.
		/// </summary>
		public static string[] txlnh()
		{
			return new string[] { "sha1", "md5", "crc32" };
		}
	}
}
