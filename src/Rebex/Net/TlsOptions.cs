using System;

namespace Rebex.Net
{
	/// <summary>
	/// Options of a TLS/SSL connection.
	/// </summary>
	[Flags]
	public enum TlsOptions
	{
		/// <summary>No options.</summary>
		None = 0,
		/// <summary>Closes the connection without sending a close_notify alert.</summary>
		SilentClose = 1,
		/// <summary>Drops the TLS layer without exchanging close_notify alerts.</summary>
		SilentUnprotect = 2,
		/// <summary>Keeps the underlying socket connected when the TLS layer is closed.</summary>
		StayConnected = 4,
		/// <summary>Does not store negotiated sessions for reuse.</summary>
		DoNotCacheSessions = 8,
		/// <summary>Allows closing the connection while a negotiation is in progress.</summary>
		AllowCloseWhileNegotiating = 16,
	}
}
