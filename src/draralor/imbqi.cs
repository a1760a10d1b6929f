namespace draralor
{
	using System;

	/// <summary>
	/// The tickets a server issues (ohoac) and has issued, found by their identity.
	/// </summary>
	internal interface imbqi : IDisposable
	{
		deqwe<hfpoe> bkeps(dzieq<byte> sessionId);

		deqwe<hfpoe> bfwhn(dzieq<byte> sessionIds);

		hfpoe ohoac(qtsxh originalSessionData, tterw keyScheduleResult);
	}
}
