namespace Rebex.Net
{
	/// <summary>
	/// How an explicit connection is upgraded to TLS/SSL.
	/// </summary>
	public enum FtpSecureUpgradeType
	{
		Any,
		SSL,
		TLS,
		TumbleweedTunnel,
	}
}
