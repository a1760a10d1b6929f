namespace draralor
{
	/// <summary>
	/// The RSA encryption padding: PKCS #1 v1.5 (the default value) or OAEP (ohqzs).
	/// </summary>
	internal enum kbjsl
	{
		ohqzs = 1,
	}
}
