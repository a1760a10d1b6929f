namespace draralor
{
	using System;

	internal interface umhlx : fzxeg, IHandshake, IDisposable
	{
		void xzdod(weyou settings);
	}
}
