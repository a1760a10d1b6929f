namespace Rebex.Net
{
	/// <summary>
	/// The side of a TLS/SSL connection.
	/// </summary>
	public enum TlsConnectionEnd
	{
		/// <summary>Not specified.</summary>
		None = 0,
		/// <summary>The client side.</summary>
		Client = 1,
		/// <summary>The server side.</summary>
		Server = 2,
	}
}
