namespace Rebex.Net
{
	/// <summary>
	/// A session that secures its connections with TLS/SSL and exposes the settings it uses.
	/// </summary>
	public interface ICommonSslComponent
	{
		SslSettings SslSettings { get; }
	}
}
