namespace Rebex.Net
{
	/// <summary>
	/// The group of a TLS debug event type.
	/// </summary>
	public enum TlsDebugEventGroup
	{
		/// <summary>None.</summary>
		None = 0,
	}
}
