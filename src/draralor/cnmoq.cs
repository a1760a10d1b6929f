namespace draralor
{
	using System;

	/// <summary>
	/// Creates the handshake states (qzgrl): the client (hkdcp) and server (tibsa) start states and
	/// the state that follows a state (mfbfg, bveum).
	/// </summary>
	internal interface cnmoq : IDisposable
	{
		nntla dhvld(int id, vujbm log);

		nntla cjncb(int id, vujbm log);

		nntla hkdcp(int id, mskqc servicesOverrides, vujbm log);

		nntla tibsa(int id, mskqc servicesOverrides, vujbm log);

		nntla mfbfg(nntla previousMessage, bgtxa messageType);

		nntla bveum(nntla previousMessage, bgtxa messageType, mskqc servicesOverrides);
	}
}
