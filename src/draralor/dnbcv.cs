namespace draralor
{
	using System.Collections.Generic;

	/// <summary>
	/// A handshake message's extensions, found by type.
	/// </summary>
	internal interface dnbcv
	{
		dzieq<vdxbb> pypko { get; }

		IEnumerable<vdxbb> rixbd(hvxvq type);

		int pzont();

		bool lhcvv(hvxvq type);
	}
}
