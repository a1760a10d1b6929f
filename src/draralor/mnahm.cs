namespace draralor
{
	/// <summary>
	/// TLS 1.3 cipher suite (RFC 8446 B.4).
	/// </summary>
	internal enum mnahm : ushort
	{
		fjxxm = 0x1301,
		ffocu = 0x1302,
		izmxl = 0x1303,
		zrutw = 0x1304,
		gjznl = 0x1305,
		TLS_AES_128_GCM_SHA256 = fjxxm,
		TLS_AES_256_GCM_SHA384 = ffocu,
		TLS_CHACHA20_POLY1305_SHA256 = izmxl,
	}
}
