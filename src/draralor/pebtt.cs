namespace draralor
{
	/// <summary>
	/// The server's error state (bgtxa.qimql): only the state id changes; all behaviour comes from the base.
	/// </summary>
	internal class pebtt : qgtic
	{
		public pebtt(
			cnmoq handshakeConnectionStateFactory,
			qgtic previousState,
			lyixp handshakeSerializer)
			: base(handshakeConnectionStateFactory, handshakeSerializer, previousState, bgtxa.qimql)
		{
		}
	}
}
