namespace draralor
{
	/// <summary>
	/// A converter between PKCS #8/SubjectPublicKeyInfo keys and BCrypt key blobs.
	/// </summary>
	internal interface uufft
	{
	}
}
