namespace draralor
{
	using System;

	/// <summary>
	/// Creates encryptors from client keys.
	/// </summary>
	internal interface yooyk : aimfs, IDisposable
	{
		swyqk wjyle(mnahm cipherSuite, jxzta key, tnvli parameters);

		swyqk gubnt(mnahm cipherSuite, jxzta key);
	}
}
