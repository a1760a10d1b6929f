namespace Rebex.Net
{
	/// <summary>
	/// The proxy kind. The first five match <see cref="ProxyType"/>.
	/// </summary>
	public enum FtpProxyType
	{
		None,
		Socks4,
		Socks4a,
		Socks5,
		HttpConnect,
		FtpSite,
		FtpUser,
		FtpOpen,
		FtpDoubleLogin,
	}
}
