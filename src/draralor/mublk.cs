namespace draralor
{
	using System;
	using Rebex.Security.Cryptography;

	internal interface mublk : IDisposable
	{
		kxltp dgpqg(hyeyu group, AsymmetricKeyAlgorithm algorithm);
		bool IsSupported(hyeyu group);
	}
}
