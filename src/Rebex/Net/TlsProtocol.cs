namespace Rebex.Net
{
	/// <summary>
	/// The TLS/SSL protocol of a connection. The values are the protocol's wire codes, so they
	/// are ordered from the oldest to the newest.
	/// </summary>
	public enum TlsProtocol
	{
		/// <summary>No protocol.</summary>
		None = 0,
		/// <summary>SSL 3.0.</summary>
		SSL30 = 0x0300,
		/// <summary>TLS 1.0.</summary>
		TLS10 = 0x0301,
		/// <summary>TLS 1.1.</summary>
		TLS11 = 0x0302,
		/// <summary>TLS 1.2.</summary>
		TLS12 = 0x0303,
		/// <summary>TLS 1.3.</summary>
		TLS13 = 0x0304,
		/// <summary>TLS 1.2, as the TLS 1.2 files name it.</summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		Tls12 = TLS12,
		/// <summary>TLS 1.2, as the TLS 1.2 files name it.</summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		ozskq = TLS12,
	}
}
