namespace draralor
{
	using Rebex.Security.Certificates;

	/// <summary>
	/// The certificate chains of a connection: the client's (jgcvp) and the server's (wvlrq), on
	/// either side (TlsSocket's ClientCertificate and ServerCertificate).
	/// </summary>
	internal sealed class vjhkd
	{
		/// <summary>
		/// No chains.
		/// </summary>
		public static readonly vjhkd ahszp = new vjhkd(deqwe<CertificateChain>.pmvke, deqwe<CertificateChain>.pmvke);

		public vjhkd(deqwe<CertificateChain> clientChain, deqwe<CertificateChain> serverChain)
		{
			jgcvp = clientChain ?? deqwe<CertificateChain>.pmvke;
			wvlrq = serverChain ?? deqwe<CertificateChain>.pmvke;
		}

		public deqwe<CertificateChain> jgcvp { get; private set; }

		public deqwe<CertificateChain> wvlrq { get; private set; }
	}
}
