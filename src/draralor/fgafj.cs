namespace draralor
{
	/// <summary>
	/// The hash byte of a TLS 1.2 signature algorithm (RFC 5246 7.4.1.4.1).
	/// </summary>
	internal enum fgafj : byte
	{
		/// <summary>None.</summary>
		ljkeg = 0,
		/// <summary>SHA-1.</summary>
		kndto = 2,
		/// <summary>SHA-256.</summary>
		fbyln = 4,
		/// <summary>SHA-384.</summary>
		xcyox = 5,
		/// <summary>SHA-512.</summary>
		owubv = 6,
	}
}
