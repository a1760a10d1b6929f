/*
 * Supplies a client certificate chain when a TLS server asks for one, choosing from a fixed list
 * and otherwise passing the request to a second handler. Request wraps the list in a temporary
 * store and runs a strict search, then a looser one. It calls the fallback only when both searches
 * find nothing. FindChain filters by the server's issuer names when any are given, and among the
 * matches it prefers list order.
 */
using System.Linq;

namespace draralor
{
    internal class CertificateListRequestHandler : Rebex.Net.ICertificateRequestHandler
    {
        private readonly System.Collections.Generic.List<Rebex.Security.Certificates.Certificate> certificateList;

        private readonly Rebex.Net.ICertificateRequestHandler fallbackHandler;

        public CertificateListRequestHandler(Rebex.Security.Certificates.CertificateCollection certificates, Rebex.Net.ICertificateRequestHandler secondaryHandler)
        {
            // The list is copied, so later changes to the passed collection don't change the
            // candidates.
            certificateList = new System.Collections.Generic.List<Rebex.Security.Certificates.Certificate>(certificates);
            // With no second handler, the fallback is Rebex's NoCertificate handler.
            fallbackHandler = secondaryHandler ?? Rebex.Net.CertificateRequestHandler.NoCertificate;
        }

        public Rebex.Security.Certificates.CertificateChain Request(Rebex.Net.TlsSocket socket, Rebex.Security.Certificates.DistinguishedName[] issuers)
        {
            using (Rebex.Security.Certificates.CertificateStore store = new Rebex.Security.Certificates.CertificateStore(certificateList))
            {
                Rebex.Security.Certificates.CertificateChain certificateChain = FindChain(store, issuers, Rebex.Security.Certificates.CertificateFindOptions.HasPrivateKey | Rebex.Security.Certificates.CertificateFindOptions.IsTimeValid | Rebex.Security.Certificates.CertificateFindOptions.ClientAuthentication | Rebex.Security.Certificates.CertificateFindOptions.IncludeSubordinateAuthorities);
                if (certificateChain == null)
                {
                    // The second pass drops the time-validity and client-authentication filters,
                    // so an expired or differently purposed certificate that has a private key can
                    // still be sent.
                    certificateChain = FindChain(store, issuers, Rebex.Security.Certificates.CertificateFindOptions.HasPrivateKey | Rebex.Security.Certificates.CertificateFindOptions.IncludeSubordinateAuthorities);
                }

                if (certificateChain != null)
                {
                    return certificateChain;
                }
            }

            return fallbackHandler.Request(socket, issuers);
        }

        private Rebex.Security.Certificates.CertificateChain FindChain(Rebex.Security.Certificates.CertificateStore store, Rebex.Security.Certificates.DistinguishedName[] issuers, Rebex.Security.Certificates.CertificateFindOptions options)
        {
            // A null or empty issuer array makes the search run with no issuer filter.
            Rebex.Security.Certificates.Certificate[] array = (((issuers != null) && issuers.Length != 0) ? store.FindCertificates(issuers, options) : store.FindCertificates(options));
            if (array != null && array.Length > 0)
            {
                // Picks the earliest list entry whose thumbprint matches any found certificate, so
                // list order, not the order of the search results, sets the preference.
                Rebex.Security.Certificates.Certificate certificate = certificateList.First((Rebex.Security.Certificates.Certificate candidate) => array.Any((Rebex.Security.Certificates.Certificate found) => found.Thumbprint == candidate.Thumbprint));
                return Rebex.Security.Certificates.CertificateChain.BuildFrom(certificate);
            }

            return null;
        }
    }
}
