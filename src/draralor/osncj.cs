namespace draralor
{
	using System;

	/// <summary>
	/// Hands out big-endian readers over data (zgjxp) and takes them back (hqfnt).
	/// </summary>
	internal interface osncj : IDisposable
	{
		hywmj zgjxp(dzieq<byte> data);

		void hqfnt(hywmj bigEndianReader);
	}
}
