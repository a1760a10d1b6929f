using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// A set of certificates to search.
	/// </summary>
	public class CertificateStore : IDisposable
	{
		private const string ClientAuthenticationOid = "1.3.6.1.5.5.7.3.2";

		private readonly List<Certificate> certificates;

		public CertificateStore(IEnumerable<Certificate> certificates)
		{
			if (certificates == null)
				throw new ArgumentNullException("certificates");
			this.certificates = new List<Certificate>(certificates);
		}

		public Certificate[] FindCertificates(CertificateFindOptions options)
		{
			return certificates.Where(c => Matches(c, options)).ToArray();
		}

		/// <summary>
		/// Finds the certificates issued by one of the issuers (or, with
		/// <see cref="CertificateFindOptions.IncludeSubordinateAuthorities"/>, by an authority below one of them).
		/// </summary>
		public Certificate[] FindCertificates(DistinguishedName[] issuers, CertificateFindOptions options)
		{
			return certificates.Where(c => Matches(c, options) && IsIssuedBy(c, issuers, options)).ToArray();
		}

		private static bool Matches(Certificate certificate, CertificateFindOptions options)
		{
			if ((options & CertificateFindOptions.HasPrivateKey) != 0 && !certificate.HasPrivateKey())
				return false;
			DateTime now = DateTime.Now;
			if ((options & CertificateFindOptions.IsTimeValid) != 0 && (now < certificate.GetEffectiveDate() || now > certificate.GetExpirationDate()))
				return false;
			if ((options & CertificateFindOptions.ClientAuthentication) != 0)
			{
				var usage = certificate.X509.Extensions.OfType<X509EnhancedKeyUsageExtension>().FirstOrDefault();
				if (usage != null && !usage.EnhancedKeyUsages.Cast<System.Security.Cryptography.Oid>().Any(o => o.Value == ClientAuthenticationOid))
					return false;
			}
			return true;
		}

		private static bool IsIssuedBy(Certificate certificate, DistinguishedName[] issuers, CertificateFindOptions options)
		{
			if (issuers.Contains(certificate.GetIssuer()))
				return true;
			if ((options & CertificateFindOptions.IncludeSubordinateAuthorities) == 0)
				return false;
			return CertificateChain.BuildFrom(certificate).Any(c => issuers.Contains(c.GetIssuer()));
		}

		public void Dispose()
		{
			certificates.Clear();
		}
	}
}
