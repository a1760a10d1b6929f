namespace draralor
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Session tickets: a ticket from a NewSessionTicket (dsmri), the identities offered in a
	/// ClientHello (phkus).
	/// </summary>
	internal interface zmrlm : IDisposable
	{
		hfpoe dsmri(sbrww newSessionTicket, tterw keyScheduleResult, qtsxh originalSessionData);

		IEnumerable<qkbqa> phkus(IEnumerable<hfpoe> sessionTickets, dzieq<byte> fakeClientHelloNonce, euqhz schedules);
	}
}
