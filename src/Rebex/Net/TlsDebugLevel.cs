namespace Rebex.Net
{
	/// <summary>
	/// The amount of detail of the TLS debug events.
	/// </summary>
	public enum TlsDebugLevel
	{
		/// <summary>No events.</summary>
		None = 0,
		/// <summary>Important events only.</summary>
		Important = 1,
	}
}
