namespace draralor
{
	using System;

	/// <summary>
	/// The AEAD service of the TLS 1.3 engine: the sizes of each cipher suite's algorithm.
	/// </summary>
	internal interface pemgt : yooyk, zrggp, ndukb, xugju, aimfs, IDisposable
	{
		dhmjx wvfwq(mnahm cipherSuite);

		ojdzc ulios(mnahm cipherSuite);

		rkfqv mhrny(mnahm cipherSuite);

		pskjl ztcyi(mnahm cipherSuite);
	}
}
