namespace draralor
{
	/// <summary>
	/// TLS extension types of the versions before TLS 1.3.
	/// </summary>
	internal enum xfgef : ushort
	{
		pupzx = 11,
		ppjjj = 13,
		nkpsj = 0xFF01,
	}
}
