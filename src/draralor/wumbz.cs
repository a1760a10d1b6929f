namespace draralor
{
	/// <summary>
	/// Decides which handshake state changes are allowed on which messages (rrzkf).
	/// </summary>
	internal interface wumbz
	{
		bool bqjui(bgtxa currentType, bgtxa nextType, wiesh handshakeType);

		bool vbnzk(nntla currentMessage, nntla nextMessage, wiesh handshakeType);

		bool tmckk(nntla currentMessage, nntla nextMessage, sbnsj handshakeMessage);
	}
}
