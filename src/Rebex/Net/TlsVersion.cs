using System;

namespace Rebex.Net
{
	/// <summary>
	/// The TLS/SSL protocol versions a <see cref="TlsParameters"/> instance enables.
	/// </summary>
	[Flags]
	public enum TlsVersion
	{
		/// <summary>No version.</summary>
		None = 0,
		/// <summary>SSL 3.0.</summary>
		SSL30 = 1,
		/// <summary>TLS 1.0.</summary>
		TLS10 = 2,
		/// <summary>TLS 1.1.</summary>
		TLS11 = 4,
		/// <summary>TLS 1.2.</summary>
		TLS12 = 8,
		/// <summary>TLS 1.3.</summary>
		TLS13 = 16,
		/// <summary>Any version.</summary>
		Any = SSL30 | TLS10 | TLS11 | TLS12 | TLS13,
	}
}
