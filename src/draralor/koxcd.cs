namespace draralor
{
	/// <summary>
	/// The signature byte of a TLS 1.2 signature algorithm (RFC 5246 7.4.1.4.1).
	/// </summary>
	internal enum koxcd : byte
	{
		/// <summary>RSA.</summary>
		ejzju = 1,
		/// <summary>DSA.</summary>
		flqqf = 2,
		/// <summary>ECDSA.</summary>
		qptac = 3,
	}
}
