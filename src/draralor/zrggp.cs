namespace draralor
{
	using System;

	/// <summary>
	/// Creates encryptors from server keys.
	/// </summary>
	internal interface zrggp : aimfs, IDisposable
	{
		umhlx ldevq(mnahm cipherSuite, ayuop key, tnvli parameters);

		umhlx vqsjt(mnahm cipherSuite, ayuop key);
	}
}
