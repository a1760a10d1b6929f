using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Object identifiers of key algorithms.
	/// </summary>
	internal static class KeyOids
	{
		public const string Rsa = "1.2.840.113549.1.1.1";
		public const string Dsa = "1.2.840.10040.4.1";
		public const string EC = "1.2.840.10045.2.1";
		public const string DH = "1.2.840.113549.1.3.1";
		public const string X942DH = "1.2.840.10046.2.1";
		public const string X25519 = "1.3.101.110";
		public const string Ed25519 = "1.3.101.112";

		public static KeyAlgorithm GetKeyAlgorithm(string oid)
		{
			switch (oid)
			{
				case Rsa: return KeyAlgorithm.RSA;
				case Dsa: return KeyAlgorithm.DSA;
				case EC: return KeyAlgorithm.ECDsa;
				case Ed25519: return KeyAlgorithm.ED25519;
				default: return KeyAlgorithm.Unsupported;
			}
		}

		public static AsymmetricKeyAlgorithmId? GetAlgorithmId(string oid)
		{
			switch (oid)
			{
				case Rsa: return AsymmetricKeyAlgorithmId.RSA;
				case Dsa: return AsymmetricKeyAlgorithmId.DSA;
				case EC: return AsymmetricKeyAlgorithmId.ECDsa;
				case DH:
				case X942DH: return AsymmetricKeyAlgorithmId.DiffieHellman;
				case X25519: return AsymmetricKeyAlgorithmId.ECDH;
				case Ed25519: return AsymmetricKeyAlgorithmId.EdDsa;
				default: return null;
			}
		}

		/// <summary>
		/// Gets the key algorithm identifier of a signing key.
		/// </summary>
		public static string ForAlgorithm(AsymmetricKeyAlgorithmId algorithm)
		{
			switch (algorithm)
			{
				case AsymmetricKeyAlgorithmId.RSA: return Rsa;
				case AsymmetricKeyAlgorithmId.DSA: return Dsa;
				case AsymmetricKeyAlgorithmId.ECDsa: return EC;
				case AsymmetricKeyAlgorithmId.EdDsa: return Ed25519;
				default: throw new System.Security.Cryptography.CryptographicException("Not a signing key.");
			}
		}
	}
}
