namespace Rebex.Net
{
	/// <summary>
	/// Proxy authentication; FtpProxy casts it to <see cref="ProxyAuthentication"/>, so the
	/// values match.
	/// </summary>
	public enum FtpProxyAuthentication
	{
		Basic = ProxyAuthentication.Basic,
		Ntlm = ProxyAuthentication.Ntlm,
		Digest = ProxyAuthentication.Digest,
	}
}
