namespace draralor
{
	/// <summary>
	/// The kind of a string GeneralName; its value is the name's context tag number (RFC 5280 4.2.1.6:
	/// 1 rfc822Name, 2 dNSName, 6 uniformResourceIdentifier).
	/// </summary>
	internal enum eolmq
	{
	}
}
