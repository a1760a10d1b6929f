namespace Rebex.Net
{
	/// <summary>
	/// SOCKS5 request command (RFC 1928).
	/// </summary>
	internal enum CommandType : byte
	{
		Connect = 1,
		Bind = 2,
	}
}
