namespace draralor
{
	/// <summary>
	/// Which part of a certificate chain is sent.
	/// </summary>
	internal enum gbdld
	{
		fjajx = 0,
		juybv = 1,
		ytagk = 2,
		dipan = 3,
	}
}
