namespace draralor
{
	/// <summary>
	/// The server's first handshake state (bgtxa.deiqi), the twin of TlsSharp's ServerStartState:
	/// it keeps the server's settings (ohxfb) among the messages and as its context, and a ClientHello, once in the
	/// transcript, moves the handshake to the received-ClientHello state (jrpqs), which reads it
	/// from the messages.
	/// </summary>
	internal class oefqz : qgtic
	{
		public oefqz(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, int tlsConnectionId)
			: base(handshakeConnectionStateFactory, messageSerializer, exokn.rtjkj, bgtxa.deiqi, tlsConnectionId, deqwe<fgycu>.pmvke)
		{
		}

		/// <summary>Sets the connection id the log shows for this handshake.</summary>
		public void pdnwo(int tlsConnectionId)
		{
			this.ccqtc();
			this.kokxc = tlsConnectionId;
		}

		protected override mmylx<mptrx> dqtvg(ohxfb message)
		{
			// The states that follow take their services from these settings (yuyxq).
			fexot = message.mtfwp;
			return from recorded in this.yoxkl(message)
				   select new mptrx(this);
		}

		protected override mmylx<mptrx> vtjso(usjzs message)
		{
			return from recorded in this.yoxkl(message)
				   select new mptrx(sdavh.bveum(this, bgtxa.pevbp, yuyxq));
		}
	}
}
