namespace Rebex.Net
{
	/// <summary>
	/// The compression method of a connection.
	/// </summary>
	public enum TlsCompressionMethod
	{
		/// <summary>No compression.</summary>
		None = 0,
	}
}
