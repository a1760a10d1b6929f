namespace draralor
{
	/// <summary>
	/// What the two downgrade nodes (ekmwo) share: our role, and on a client the ClientHello as
	/// sent, so a server answering with TLS 1.2 can be replayed to the TLS 1.2 core (fngsc).
	/// </summary>
	internal sealed class cwvas
	{
		private readonly object sync = new object();

		private dzieq<byte> sentClientHello = dzieq<byte>.pklaw;

		private cwvas(exokn role)
		{
			this.ochul = role;
		}

		public static cwvas bylse(exokn role)
		{
			return new cwvas(role);
		}

		/// <summary>Our end of the connection.</summary>
		public exokn ochul { get; private set; }

		/// <summary>The last ClientHello sent, header included (empty on a server).</summary>
		public dzieq<byte> ndwlr
		{
			get { lock (sync) { return sentClientHello; } }
			set { lock (sync) { sentClientHello = value; } }
		}
	}
}
