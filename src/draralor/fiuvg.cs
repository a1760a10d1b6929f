namespace draralor
{
	/// <summary>
	/// An RSA key that encrypts and decrypts (scqpv, iokod).
	/// </summary>
	internal interface fiuvg
	{
	}
}
