namespace draralor
{
	/// <summary>
	/// TLS extension types of the versions before TLS 1.3.
	/// </summary>
	internal enum xfgef : ushort
	{
		ServerName = 0,
		SupportedGroups = 10,
		pupzx = 11,
		ppjjj = 13,
		ApplicationLayerProtocolNegotiation = 16,
		ExtendedMasterSecret = 23,
		SupportedVersions = 43,
		nkpsj = 0xFF01,
	}
}
