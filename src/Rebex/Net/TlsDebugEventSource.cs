namespace Rebex.Net
{
	/// <summary>
	/// Where a TLS debug event comes from.
	/// </summary>
	public enum TlsDebugEventSource
	{
		/// <summary>None.</summary>
		None = 0,
	}
}
