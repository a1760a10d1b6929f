namespace draralor
{
	/// <summary>
	/// 4865 to 4869 are 0x1301 to 0x1305, the suite identifiers as written on the wire.
	/// </summary>
	internal enum mnahm : ushort
	{
		None = 0,
		fjxxm = 4865,
		ffocu = 4866,
		izmxl = 4867,
		zrutw = 4868,
		gjznl = 4869,
		TLS_AES_128_GCM_SHA256 = fjxxm,
		TLS_AES_256_GCM_SHA384 = ffocu,
		TLS_CHACHA20_POLY1305_SHA256 = izmxl,
	}
}
