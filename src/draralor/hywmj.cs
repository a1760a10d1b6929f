namespace draralor
{
	using System;

	/// <summary>
	/// Reads big-endian values from a byte buffer; implemented by estfw.
	/// </summary>
	internal interface hywmj : IDisposable
	{
		int ztfdt { get; set; }

		int wkqoh { get; set; }

		void ibfhi(int count);

		byte kpspf();

		byte[] apvlw(int count);

		dzieq<byte> kztuj(int count);

		uint gperx();

		short ihlyd();

		ushort wiroe();

		dzieq<byte> rlhtf();

		dzieq<byte> zwqvq(dzieq<byte> view);
	}
}
