using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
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
			return tufjm(socket, commonName, certificateChain, ValidationOptions.SkipRevocationCheck, teqcj.bgipm);
		}

		/// <summary>
		/// Validates the chain with the given options; the leaf's key usage must allow the peer's TLS role as strictly as asked.
		/// </summary>
		internal static TlsCertificateAcceptance tufjm(TlsSocket socket, string commonName, CertificateChain certificateChain, ValidationOptions options, teqcj requiredKeyUsage)
		{
			if (certificateChain == null || certificateChain.LeafCertificate == null)
				return TlsCertificateAcceptance.Bad;

			ValidationStatus status = certificateChain.Validate(commonName, options).Status;
			// the peer of a client is a server
			bool server = socket == null || socket.Entity == TlsConnectionEnd.Client;
			if ((options & ValidationOptions.IgnoreWrongUsage) == 0 && !AllowsUsage(certificateChain.LeafCertificate.X509, server, requiredKeyUsage))
				status |= ValidationStatus.UsageNotValid;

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
		/// An extended key usage, where present, must name TLS server (or client) authentication; strictly, a key usage,
		/// where present, must also allow signing or key exchange.
		/// </summary>
		private static bool AllowsUsage(X509Certificate2 leaf, bool server, teqcj requiredKeyUsage)
		{
			foreach (X509Extension extension in leaf.Extensions)
			{
				var extended = extension as X509EnhancedKeyUsageExtension;
				if (extended != null)
				{
					bool found = false;
					foreach (Oid usage in extended.EnhancedKeyUsages)
						found |= usage.Value == (server ? "1.3.6.1.5.5.7.3.1" : "1.3.6.1.5.5.7.3.2") || usage.Value == "2.5.29.37.0";
					if (!found)
						return false;
				}
				var basic = extension as X509KeyUsageExtension;
				if (basic != null && requiredKeyUsage == teqcj.jwij
					&& (basic.KeyUsages & (X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.KeyAgreement)) == 0)
					return false;
			}
			return true;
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
