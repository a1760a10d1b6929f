namespace draralor
{
	/// <summary>
	/// TLS 1.2 and older handshake message types (RFC 5246 7.4). Some files name a type under a
	/// second name.
	/// </summary>
	internal enum yfivb : byte
	{
		/// <summary>HelloRequest.</summary>
		ywlyw = 0,
		/// <summary>ClientHello.</summary>
		fzgze = 1,
		/// <summary>ServerHello.</summary>
		plalh = 2,
		/// <summary>Certificate.</summary>
		zowzy = 11,
		/// <summary>ServerKeyExchange.</summary>
		onibj = 12,
		/// <summary>CertificateRequest.</summary>
		mdpan = 13,
		/// <summary>ServerHelloDone.</summary>
		ckdyv = 14,
		/// <summary>CertificateVerify.</summary>
		iyyqv = 15,
		/// <summary>ClientKeyExchange.</summary>
		qfedr = 16,
		/// <summary>Finished.</summary>
		djwse = 20,
		Certificate = zowzy,
		ixvuk = mdpan,
		abrxv = ckdyv,
	}
}
