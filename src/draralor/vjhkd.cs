namespace draralor
{
	using Rebex.Security.Certificates;

	/// <summary>
	/// The certificate chains of a connection: the local one (jgcvp) and the peer's (wvlrq).
	/// </summary>
	internal sealed class vjhkd
	{
		/// <summary>
		/// No chains.
		/// </summary>
		public static readonly vjhkd ahszp = new vjhkd(deqwe<CertificateChain>.pmvke, deqwe<CertificateChain>.pmvke);

		public vjhkd(deqwe<CertificateChain> localChain, deqwe<CertificateChain> remoteChain)
		{
			jgcvp = localChain ?? deqwe<CertificateChain>.pmvke;
			wvlrq = remoteChain ?? deqwe<CertificateChain>.pmvke;
		}

		public deqwe<CertificateChain> jgcvp { get; private set; }

		public deqwe<CertificateChain> wvlrq { get; private set; }
	}
}
