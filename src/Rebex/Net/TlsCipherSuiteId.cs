namespace Rebex.Net
{
	/// <summary>
	/// Cipher suite identifiers as sent on the wire.
	/// </summary>
	public enum TlsCipherSuiteId
	{
		/// <summary>TLS_NULL_WITH_NULL_NULL.</summary>
		NULL = 0x0000,
		/// <summary>The renegotiation indication signalling value.</summary>
		EMPTY_RENEGOTIATION_INFO_SCSV = 0x00FF,
	}
}
