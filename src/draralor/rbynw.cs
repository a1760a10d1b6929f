namespace draralor
{
	using System;

	internal interface rbynw : imbqi, zmrlm, IDisposable
	{
		System.Collections.Concurrent.ConcurrentDictionary<Guid, hfpoe> fmvpp
		{
			get;
		}
	}
}
