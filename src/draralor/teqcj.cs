namespace draralor
{
	/// <summary>
	/// How strictly a certificate's key usage is checked: bgipm only refuses a certificate whose
	/// extended key usage names other purposes than the one asked for; jwij also requires the
	/// key usage extension to allow the TLS role.
	/// </summary>
	internal enum teqcj
	{
		bgipm,
		jwij,
	}
}
