namespace Rebex.Net
{
	/// <summary>
	/// The type of a TLS debug event (its group in the upper 16 bits).
	/// </summary>
	public enum TlsDebugEventType
	{
		/// <summary>None.</summary>
		None = 0,
	}
}
