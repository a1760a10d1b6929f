namespace Rebex.Net
{
	/// <summary>
	/// SOCKS5 authentication method (RFC 1928), as offered by the client and chosen by the server.
	/// </summary>
	internal enum AuthMethod : byte
	{
		None = 0,
		UsernamePassword = 2,
		NoAcceptable = 0xFF,
	}
}
