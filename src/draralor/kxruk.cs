namespace draralor
{
	using Rebex.Security.Certificates;

	/// <summary>
	/// What a server learned from a ClientHello (server name, offered application protocols,
	/// whether a ticket was offered) and what it chose: certificates (yrxea) and protocol (txmin).
	/// </summary>
	internal class kxruk
	{
		public kxruk(string serverName, dzieq<string> applicationProtocols, bool withoutTicket)
		{
			ServerName = serverName;
			ApplicationProtocols = applicationProtocols;
			WithoutTicket = withoutTicket;
			yrxea = dzieq<CertificateChain>.pklaw;
		}

		public string ServerName { get; private set; }

		public dzieq<string> ApplicationProtocols { get; private set; }

		public bool WithoutTicket { get; private set; }

		public dzieq<CertificateChain> yrxea { get; private set; }

		public string txmin { get; set; }

		/// <summary>
		/// Sets the certificate chains to choose from.
		/// </summary>
		public void exyjg(dzieq<CertificateChain> certificates)
		{
			yrxea = certificates;
		}
	}
}
