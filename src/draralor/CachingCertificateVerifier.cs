/*
 * Decides whether a TLS peer's certificate chain is accepted, and remembers the last accepted leaf
 * certificate so that the same certificate is accepted again at once. Otherwise the first source
 * that gives an answer decides: the owner's accept-all setting, then the owner's validation event
 * when owner.bfsjl is set, then a verifier. That verifier is the one passed to the constructor or
 * else the one in the owner's settings. An accepted result replaces the remembered certificate,
 * and a name mismatch against the placeholder name is reported as an unknown server name.
 */
namespace draralor
{
    internal class CachingCertificateVerifier : Rebex.Net.ICertificateVerifier
    {
        private class ValidationEventArgs : Rebex.Net.SslCertificateValidationEventArgs
        {
            /// <summary>
            /// Null when no event handler set a result, which makes Verify fall through to a
            /// verifier.
            /// </summary>
            public Rebex.Net.TlsCertificateAcceptance? Acceptance => Result;

            public ValidationEventArgs(Rebex.Net.TlsSocket socket, string commonName, Rebex.Security.Certificates.CertificateChain certificateChain, Rebex.Security.Certificates.ValidationOptions options)
                : base(socket, commonName, certificateChain)
            {
                Options = options;
            }
        }

        private readonly djfhz owner;
        private readonly Rebex.Net.ICertificateVerifier originalVerifier;
        /// <summary>
        /// Hyphenated hex text of the last accepted leaf certificate's raw bytes; only one is kept,
        /// and a rejection leaves it unchanged.
        /// </summary>
        private string acceptedCertificate;

        public CachingCertificateVerifier(djfhz owner, Rebex.Net.ICertificateVerifier originalVerifier)
        {
            this.owner = owner;
            this.originalVerifier = originalVerifier;
        }

        public Rebex.Net.TlsCertificateAcceptance Verify(Rebex.Net.TlsSocket socket, string commonName, Rebex.Security.Certificates.CertificateChain certificateChain)
        {
            // Raw bytes are compared as text: for example, bytes 0x0A 0x1B become "0A-1B".
            string text = System.BitConverter.ToString(certificateChain.LeafCertificate.GetRawCertData());
            if (acceptedCertificate != null && acceptedCertificate == text)
            {
                return Rebex.Net.TlsCertificateAcceptance.Accept;
            }

            Rebex.Net.TlsCertificateAcceptance? tlsCertificateAcceptance = null;
            Rebex.Net.SslSettings sslSettings = owner.lwfpc;
            Rebex.Security.Certificates.ValidationOptions sslServerCertificateValidationOptions = sslSettings.SslServerCertificateValidationOptions;
            if (commonName == null && socket.Entity == Rebex.Net.TlsConnectionEnd.Client)
            {
                // A placeholder, set on the client side only, so that the CommonNameMismatch check
                // below can tell that no name was given.
                commonName = "<unknown>";
            }

            if (sslSettings.SslAcceptAllCertificates)
            {
                tlsCertificateAcceptance = Rebex.Net.TlsCertificateAcceptance.Accept;
            }
            else if (owner.bfsjl)
            {
                ValidationEventArgs e = new ValidationEventArgs(socket, commonName, certificateChain, sslServerCertificateValidationOptions);
                owner.hhhdg(e);
                tlsCertificateAcceptance = e.Acceptance;
            }

            Rebex.Net.TlsCertificateAcceptance tlsCertificateAcceptance2;
            if (tlsCertificateAcceptance.HasValue)
            {
                tlsCertificateAcceptance2 = tlsCertificateAcceptance.Value;
            }
            else
            {
                Rebex.Net.ICertificateVerifier certificateVerifier = ((originalVerifier != null) ? originalVerifier : sslSettings.SslServerCertificateVerifier);
                // The default verifier is not called through Verify; tufjm gets the settings'
                // validation options and the key-usage requirement chosen by
                // SslStrictKeyUsageValidation.
                if (certificateVerifier == Rebex.Net.CertificateVerifier.Default)
                {
                    teqcj requiredKeyUsage = (sslSettings.SslStrictKeyUsageValidation ? teqcj.jwij : teqcj.bgipm);
                    tlsCertificateAcceptance2 = Rebex.Net.CertificateVerifier.tufjm(socket, commonName, certificateChain, sslServerCertificateValidationOptions, requiredKeyUsage);
                }
                else
                {
                    tlsCertificateAcceptance2 = certificateVerifier.Verify(socket, commonName, certificateChain);
                }
            }

            if (tlsCertificateAcceptance2 == Rebex.Net.TlsCertificateAcceptance.Accept)
            {
                acceptedCertificate = text;
            }
            else if (tlsCertificateAcceptance2 == Rebex.Net.TlsCertificateAcceptance.CommonNameMismatch && commonName == "<unknown>")
            {
                tlsCertificateAcceptance2 = Rebex.Net.TlsCertificateAcceptance.UnknownServerName;
            }

            return tlsCertificateAcceptance2;
        }
    }
}
