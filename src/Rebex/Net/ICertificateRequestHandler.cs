using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Chooses the certificate chain with which a TLS client answers the server's certificate request.
	/// </summary>
	public interface ICertificateRequestHandler
	{
		/// <summary>
		/// Returns the chain to send, or null to send none.
		/// </summary>
		/// <param name="issuers">The authorities the server accepts; null or empty for any.</param>
		CertificateChain Request(TlsSocket socket, DistinguishedName[] issuers);
	}
}
