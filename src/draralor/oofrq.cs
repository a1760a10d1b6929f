namespace draralor
{
	using System;

	/// <summary>
	/// A source of random bytes and numbers (orndy).
	/// </summary>
	internal interface oofrq : IDisposable
	{
		dzieq<byte> lzqpi(int numberOfBytes);

		uint lltcj();

		uint pzsfj(uint maxValue);
	}
}
