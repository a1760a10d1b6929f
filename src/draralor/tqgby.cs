namespace draralor
{
	/// <summary>
	/// The signature scheme: RSA with PKCS #1 v1.5 padding (fviou) or PSS (yzwug), or a scheme without padding (zocqg: DSA, ECDSA).
	/// </summary>
	internal enum tqgby
	{
		zocqg = -1,
		fviou = 0,
		yzwug = 1,
	}
}
