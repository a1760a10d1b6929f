namespace draralor
{
	/// <summary>
	/// TLS record content type (RFC 8446 5.1). bbqxt is no type; cslcp marks a record that closes the channel.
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
