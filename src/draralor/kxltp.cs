namespace draralor
{
	using System;
	using Rebex.Security.Cryptography;

	internal interface kxltp : IDisposable
	{
		vidak tifee(dzieq<byte> otherPartyKey, KeyDerivationParameters parameters);
	}
}
