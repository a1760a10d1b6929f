using System;

namespace draralor
{
	/// <summary>
	/// The products a licence can cover, one bit each; All covers every product.
	/// </summary>
	[Flags]
	internal enum kuoxf
	{
		agwru = 1 << 0,
		bpqdq = 1 << 1,
		bvqkf = 1 << 2,
		cottg = 1 << 3,
		csuvp = 1 << 4,
		dsrkv = 1 << 5,
		fovox = 1 << 6,
		idhob = 1 << 7,
		kyxat = 1 << 8,
		mbxer = 1 << 9,
		nkfws = 1 << 10,
		ojgck = 1 << 11,
		qvmtc = 1 << 12,
		rbeat = 1 << 13,
		vdjcr = 1 << 14,
		vebnx = 1 << 15,
		vitdg = 1 << 16,
		vjerr = 1 << 17,
		xukfe = 1 << 18,
		yrdma = 1 << 19,
		zlqjv = 1 << 20,
		All = (1 << 21) - 1,
	}
}
