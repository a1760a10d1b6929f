using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	/// <summary>
	/// Converts the keys of one algorithm between PKCS #8/SubjectPublicKeyInfo and BCrypt key blobs.
	/// </summary>
	internal interface dywdu
	{
		byte[] ntpzf(PrivateKeyInfo privateKeyInfo);

		PrivateKeyInfo ufnqg(byte[] keyBlob);

		byte[] xyoir(PublicKeyInfo publicKeyInfo);

		PublicKeyInfo ufhbc(byte[] keyBlob);
	}
}
