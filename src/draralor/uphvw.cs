namespace draralor
{
	/// <summary>
	/// A key whose PKCS #8 and SubjectPublicKeyInfo forms convert to and from its BCrypt blob.
	/// </summary>
	internal interface uphvw
	{
	}
}
