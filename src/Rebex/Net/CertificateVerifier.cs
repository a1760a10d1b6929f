using System;
using draralor;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Verifies a peer's certificate chain against the certificates this machine trusts and the name of the peer.
	/// </summary>
	public class CertificateVerifier : ICertificateVerifier
	{
		public static readonly ICertificateVerifier Default = new CertificateVerifier();

		public virtual TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain)
		{
			if (certificateChain == null || certificateChain.LeafCertificate == null)
				return TlsCertificateAcceptance.Bad;

			ValidationStatus status = certificateChain.Validate(commonName, ValidationOptions.SkipRevocationCheck).Status;
			if (status == ValidationStatus.Ok)
				return TlsCertificateAcceptance.Accept;
			if ((status & ValidationStatus.Revoked) != 0)
				return TlsCertificateAcceptance.Revoked;
			if ((status & ValidationStatus.TimeNotValid) != 0)
				return TlsCertificateAcceptance.Expired;
			if ((status & (ValidationStatus.RootNotTrusted | ValidationStatus.UnknownCa)) != 0)
				return TlsCertificateAcceptance.UnknownAuthority;
			if ((status & ValidationStatus.NameMismatch) != 0)
				return commonName == null ? TlsCertificateAcceptance.UnknownServerName : TlsCertificateAcceptance.CommonNameMismatch;
			return TlsCertificateAcceptance.Bad;
		}

		/// <summary>
		/// The error that tells why the certificate of the given role ("server" or "client") was refused.
		/// </summary>
		internal static deqwe<Exception> gzadg(TlsCertificateAcceptance acceptance, string role, CertificateChain chain, string serverName)
		{
			string subject = chain != null && chain.LeafCertificate != null ? chain.LeafCertificate.GetSubjectName() : "(none)";
			string message = serverName == null
				? licmh.cubxy("The {0} certificate '{1}' was refused: {2}.", role, subject, acceptance)
				: licmh.cubxy("The {0} certificate '{1}' for '{2}' was refused: {3}.", role, subject, serverName, acceptance);
			return jjgzg.fxdua<Exception>(new TlsException(message));
		}
	}
}
