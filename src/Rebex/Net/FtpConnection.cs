namespace Rebex.Net
{
	/// <summary>
	/// The connection a TLS debug event comes from.
	/// </summary>
	public enum FtpConnection
	{
		Control,
		Data,
	}
}
