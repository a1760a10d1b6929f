namespace draralor
{
	/// <summary>
	/// A key that derives key material from an agreed secret (fwldr).
	/// </summary>
	internal interface vgswx
	{
	}
}
