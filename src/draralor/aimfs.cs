namespace draralor
{
	/// <summary>
	/// The TLS 1.3 cipher suites an AEAD service supports.
	/// </summary>
	internal interface aimfs
	{
		bool qyxar(mnahm cipherSuite);

		dzieq<mnahm> zscma();
	}
}
