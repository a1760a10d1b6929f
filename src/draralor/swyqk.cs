namespace draralor
{
	using System;

	internal interface swyqk : fzxeg, IHandshake, IDisposable
	{
		void meyzs(tcied parameters);
	}
}
