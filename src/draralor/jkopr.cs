namespace draralor
{
	using System;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// Computes the PSK binder of a ClientHello (RFC 8446 4.2.11.2).
	/// </summary>
	internal interface jkopr : IDisposable
	{
		gzcdq kwxgo(vidak psk, dzieq<byte> transcriptRawData, HashingAlgorithmId hashAlgorithmId);
	}
}
