using System;

namespace draralor
{
	/// <summary>
	/// The product bundles a licence value can carry, one bit each; PropagatedValueTranslator turns them
	/// into the products (kuoxf) they cover.
	/// </summary>
	[Flags]
	internal enum hpelb
	{
		pnphf = 1 << 0,
		oosvd = 1 << 1,
		dwsvf = 1 << 2,
		iffwt = 1 << 3,
		nnewt = 1 << 4,
		dccvu = 1 << 5,
		btpmi = 1 << 6,
		okhrh = 1 << 7,
		dtkyr = 1 << 8,
		hrmnf = 1 << 9,
		pymfq = 1 << 10,
		izhsh = 1 << 11,
		xklbe = 1 << 12,
		tpohq = 1 << 13,
	}
}
