namespace draralor
{
	using System;

	internal interface ndukb : aimfs, IDisposable
	{
		aauhy ntrwn(mnahm suite, jxzta keys, tnvli parameters);
		aauhy odrxq(mnahm suite, jxzta keys);
	}
}
