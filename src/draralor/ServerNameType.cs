namespace draralor
{
	/// <summary>
	/// The type of a server name (RFC 6066 3).
	/// </summary>
	internal enum ServerNameType : byte
	{
		/// <summary>A DNS host name.</summary>
		HostName = 0,
	}
}
