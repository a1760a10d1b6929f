namespace draralor
{
	/// <summary>
	/// TLS record content type (RFC 8446 5.1). bbqxt is no type; cslcp marks the compatibility change_cipher_spec (RFC 8446 D.4), written in clear as type 20 whatever the keys.
	/// </summary>
	internal enum wjbac : byte
	{
		bbqxt = 0,
		qmlmg = 20,
		feeei = 21,
		kppcl = 22,
		ucqsb = 23,
		cslcp = 255,
	}
}
