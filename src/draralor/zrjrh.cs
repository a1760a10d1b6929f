namespace draralor
{
	using System.Threading.Tasks;

	/// <summary>
	/// A TLS 1.3 channel: its handshake is started with the handshake settings (crvre) and
	/// qpgwv completes when it has ended.
	/// </summary>
	internal interface zrjrh
	{
		Task crvre(njuhw p0);

		Task qpgwv { get; }
	}
}
