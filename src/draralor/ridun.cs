namespace draralor
{
	/// <summary>
	/// Marks an ASN.1 element that takes its whole encoding (tag, length and content) through
	/// dgiwg instead of having its content parsed.
	/// </summary>
	internal interface ridun : yxqtu
	{
	}
}
