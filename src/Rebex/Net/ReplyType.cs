namespace Rebex.Net
{
	/// <summary>
	/// SOCKS5 reply code (RFC 1928); Succeeded and GeneralFailure also answer the username/password login (RFC 1929).
	/// </summary>
	internal enum ReplyType : byte
	{
		Succeeded = 0,
		GeneralFailure = 1,
		CommandNotSupported = 7,
		AddressTypeNotSupported = 8,
	}
}
