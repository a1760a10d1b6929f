using System;
using System.Linq;
using Rebex;
using Rebex.Security.Certificates;

namespace draralor {
    /// <summary>
    /// == SERVER TLS STATE ==
    /// Handshake state - waits for the client CertificateVerify message. Checks
    /// that the signature algorithm was offered in the certificate request, builds
    /// and verifies the client certificate chain and validates the signature.
    /// </summary>
    internal class ikrfm : qgtic {
        private const string SignatureAlgorithmNotAllowedByRequestSignatureAlgorithmsExtension =
            "Client certificate signature uses signature algorithm which is not allowed by the CertificateRequest-SignatureAlgorithms extension.";
        private const string ClientCertificateVerificationFailedFormat = "Validation of Client Certificate failed with: {0}.";
        private const string BadClientCertificateVerifySignature = "Bad Client CertificateVerify.Signature.";
        private const string CannotBuildValidCertificateChain = "Cannot build valid certificate chain.";

        private readonly dxcxy _certificateService;
        private readonly wopvz _tlsConnectionInfo;

        public ikrfm(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, qgtic previousState, dxcxy certificateService, wopvz tlsConnectionInfo)
            : base(handshakeConnectionStateFactory, messageSerializer, previousState, bgtxa.cdvjy) {
            if (tlsConnectionInfo == null)
                throw new ArgumentNullException("tlsConnectionInfo");

            _certificateService = certificateService;
            _tlsConnectionInfo = tlsConnectionInfo;
        }

        protected override mmylx<mptrx> rigfz(kjhkt message) {
            // The order matters. The signature is checked against the transcript hash before this
            // CertificateVerify is added, so UpdateTranscript must follow ParseCertificate. A
            // failure at any step leaves no certificate stored.
            return
                from validMessage in ValidateMessage(message)
                from certificateChain in ParseCertificate(message)
                from transcript in yoxkl(message)
                from stored in StoreClientCertificate(certificateChain)
                let nextState = sdavh.bveum(this, bgtxa.nlsjb, yuyxq)
                select new mptrx(nextState);
        }

        private mmylx<zhqce> StoreClientCertificate(CertificateChain certificateChain) {
            // The state and the connection details each receive their own Duplicate() of the
            // chain.
            ffrqa = certificateChain.cauwj();
            _tlsConnectionInfo.hhtlh = new vjhkd(
                certificateChain.cauwj(),
                _tlsConnectionInfo.hhtlh.ymxeh(certificates => certificates.wvlrq).oafdh());
            return zhqce.lpeqd;
        }

        private mmylx<CertificateChain> ParseCertificate(kjhkt certificateVerify) {
            // Only the most recent Certificate message is used.
            var certificateMessage = ubblp<iwhee>().Last();
            var chain = _certificateService.ajnue(certificateMessage.hzvfx);
            if (chain.gdtyz)
                return hcgfj.ntflv("ServerWaitForCertificateVerifyState/parseCertificate - " + CannotBuildValidCertificateChain);

            // The built chain is disposed when this block ends. The result is therefore a
            // Duplicate that outlives it.
            using (var certificateChain = chain.rfcmq()) {
                return
                    from verified in VerifyCertificate(_certificateService, certificateChain)
                    from signatureValid in ValidateSignature(certificateChain, certificateVerify)
                    let result = certificateChain.cauwj()
                    select result;
            }
        }

        private mmylx<zhqce> VerifyCertificate(dxcxy certificateService, CertificateChain certificateChain) {
            if (certificateChain.LeafCertificate == null)
                xhboo.dzmko(LogLevel.Debug, "TLS", "Verifying client certificate.");
            else
                xhboo.zrwmq(LogLevel.Debug, "TLS", "Verifying client certificate ('{0}').", certificateChain.LeafCertificate.GetSubjectName());

            // Verification runs with default parameters.
            var acceptance = certificateService.gzhvf(certificateChain, default(rieji));
            xhboo.zrwmq(LogLevel.Debug, "TLS", "Certificate verification result: {0}.", acceptance);

            // Any result other than Accept fails. The alert description is derived from the
            // acceptance value.
            if (acceptance != Rebex.Net.TlsCertificateAcceptance.Accept)
                return hcgfj.rbiwe(
                    "ServerWaitForCertificateVerifyState/verifyCertificate - " + licmh.cubxy(ClientCertificateVerificationFailedFormat, acceptance),
                    lokxk.tyvdj(acceptance),
                    Rebex.Net.CertificateVerifier.gzadg(acceptance, "client", certificateChain, null));

            return zhqce.lpeqd;
        }

        private mmylx<zhqce> ValidateSignature(CertificateChain certificateChain, kjhkt certificateVerify) {
            if (xhboo.mfqle(LogLevel.Debug))
                xhboo.zrwmq(LogLevel.Debug, "TLS", "Verifying client identity (CertificateVerify message with {0} signature).", lokxk.anqyz(certificateVerify.ajxyv));

            // The transcript hash does not yet include this CertificateVerify message.
            var isValid = _certificateService.iyigs(
                certificateChain.LeafCertificate,
                certificateVerify.tmgpi,
                certificateVerify.ajxyv,
                ybxtq.rfcmq().xxgqf.qnuwc,
                exokn.rtjkj);
            if (!isValid)
                return hcgfj.xfdif("ServerWaitForCertificateVerifyState/validateSignature - " + BadClientCertificateVerifySignature);

            return zhqce.lpeqd;
        }

        private mmylx<kjhkt> ValidateMessage(kjhkt certificateVerify) {
            // GetValue assumes a CertificateRequest was received, and FindFirst assumes it carries
            // a SignatureAlgorithms extension.
            var certificateRequest = bhihc<osdku>().rfcmq();
            var supportedSignatureAlgorithms = ((lzigc)certificateRequest.pypko
                .czmcr(extension => extension.fhyzd == hvxvq.kokob))
                .abqww;

            // The algorithm must appear in the requested list. An empty list rejects every
            // algorithm, because TrueForAll on an empty list returns true.
            if (supportedSignatureAlgorithms.All(algorithm => certificateVerify.ajxyv != algorithm))
                return hcgfj.gefqx("ServerWaitForCertificateVerifyState/validateMessage - " + SignatureAlgorithmNotAllowedByRequestSignatureAlgorithmsExtension);

            return certificateVerify;
        }
    }
}
