using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// The common answers to a server's certificate request.
	/// </summary>
	public static class CertificateRequestHandler
	{
		/// <summary>
		/// Sends no certificate.
		/// </summary>
		public static readonly ICertificateRequestHandler NoCertificate = new NoCertificateHandler();

		/// <summary>
		/// Sends the chain of the first of the certificates (with a private key) that the server accepts, else none.
		/// </summary>
		public static ICertificateRequestHandler CreateRequestHandler(CertificateCollection certificates)
		{
			return new draralor.CertificateListRequestHandler(certificates, null);
		}

		private sealed class NoCertificateHandler : ICertificateRequestHandler
		{
			public CertificateChain Request(TlsSocket socket, DistinguishedName[] issuers)
			{
				return null;
			}
		}
	}
}
