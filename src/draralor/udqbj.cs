namespace draralor
{
	using System;

	/// <summary>
	/// The TLS 1.3 key schedule (sqlri): early secrets (gymzl), handshake secrets (jgvpy, ffstr),
	/// application and resumption secrets (mrecv, fzeet) and key updates (dkxzi, mftgn). Every
	/// operation returns a new tterw, so callers must keep the returned value.
	/// </summary>
	internal interface udqbj : IDisposable
	{
		tterw gymzl(exokn role, ciqvx psk, fgycu hashService, euqhz encryptor = null);

		tterw fzeet(tterw lastKeyScheduleResult, fgycu hashService);

		tterw mrecv(tterw lastKeyScheduleResult, fgycu hashService);

		tterw jgvpy(tterw lastKeyScheduleResult, fgycu hashService, deqwe<dacrg> psk, hyeyu? pskKdf, mnahm cipherSuite);

		tterw ffstr(tterw lastKeyScheduleResult, fgycu hashService, deqwe<dacrg> psk, hyeyu? pskKdf, mnahm cipherSuite);

		tterw ofjql(tterw handshakeSecrets, tterw appSecrets);

		tterw ujaxl(tterw lastKeyScheduleResult);

		tterw hnoyn(tterw lastKeyScheduleResult);

		tterw dkxzi(tterw lastKeyScheduleResult);

		tterw mftgn(tterw lastKeyScheduleResult);

		tterw jxlyh(tterw lastKeyScheduleResult);
	}
}
