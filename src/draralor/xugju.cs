namespace draralor
{
	using System;

	/// <summary>
	/// Creates decryptors from server keys.
	/// </summary>
	internal interface xugju : aimfs, IDisposable
	{
		vfwap ywkav(mnahm cipherSuite, ayuop key, tnvli parameters);

		vfwap kmwkl(mnahm cipherSuite, ayuop key);
	}
}
