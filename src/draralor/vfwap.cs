namespace draralor
{
	using System;

	internal interface vfwap : glagu, IHandshake, IDisposable
	{
		void ilxyj(weyou settings);
	}
}
