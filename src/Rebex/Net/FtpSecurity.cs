namespace Rebex.Net
{
	/// <summary>
	/// The security of the obsolete Connect overloads. Callers cast it to and from
	/// <see cref="SslMode"/>, so the values it shares with SslMode match.
	/// </summary>
	public enum FtpSecurity
	{
		Explicit = (int)SslMode.Explicit,
		Explicit3,
		TumbleweedTunnel,
	}
}
