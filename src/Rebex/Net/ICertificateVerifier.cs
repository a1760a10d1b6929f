using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Decides whether a TLS peer's certificate chain is accepted.
	/// </summary>
	public interface ICertificateVerifier
	{
		TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain);
	}
}
