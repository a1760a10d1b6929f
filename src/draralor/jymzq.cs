namespace draralor
{
	/// <summary>
	/// A converter between RSA parameters and the BCrypt RSA key blob.
	/// </summary>
	internal interface jymzq
	{
	}
}
