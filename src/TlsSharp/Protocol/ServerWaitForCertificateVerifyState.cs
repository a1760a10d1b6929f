using System;
using System.Linq;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace TlsSharp.Protocol {
    /// <summary>
    /// == SERVER TLS STATE ==
    /// Handshake state - waits for the client CertificateVerify message. Checks
    /// that the signature algorithm was offered in the certificate request, builds
    /// and verifies the client certificate chain and validates the signature.
    /// </summary>
    internal class ServerWaitForCertificateVerifyState : ServerHandshakeState {
        private const string SignatureAlgorithmNotAllowedByRequestSignatureAlgorithmsExtension =
            "Client certificate signature uses signature algorithm which is not allowed by the CertificateRequest-SignatureAlgorithms extension.";
        private const string ClientCertificateVerificationFailedFormat = "Validation of Client Certificate failed with: {0}.";
        private const string BadClientCertificateVerifySignature = "Bad Client CertificateVerify.Signature.";
        private const string CannotBuildValidCertificateChain = "Cannot build valid certificate chain.";

        private readonly CertificateService _certificateService;
        private readonly TlsConnectionDetails _tlsConnectionInfo;

        public ServerWaitForCertificateVerifyState(HandshakeConnectionStateFactory handshakeConnectionStateFactory, MessageSerializer messageSerializer, ServerHandshakeState previousState, CertificateService certificateService, TlsConnectionDetails tlsConnectionInfo)
            : base(handshakeConnectionStateFactory, messageSerializer, previousState, ServerStateType.WaitForCertificateVerify) {
            if (tlsConnectionInfo == null)
                throw new ArgumentNullException("tlsConnectionInfo");

            _certificateService = certificateService;
            _tlsConnectionInfo = tlsConnectionInfo;
        }

        protected override Either<StateTransition> ProcessCertificateVerify(CertificateVerifyMessage message) {
            // The order matters. The signature is checked against the transcript hash before this
            // CertificateVerify is added, so UpdateTranscript must follow ParseCertificate. A
            // failure at any step leaves no certificate stored.
            return
                from validMessage in ValidateMessage(message)
                from certificateChain in ParseCertificate(message)
                from transcript in UpdateTranscript(message)
                from stored in StoreClientCertificate(certificateChain)
                let nextState = ServerStates.Create(this, ServerStateType.WaitForFinished, HandshakeConnectionStateFactory)
                select new StateTransition(nextState);
        }

        private Either<Unit> StoreClientCertificate(CertificateChain certificateChain) {
            // The state and the connection details each receive their own Duplicate() of the
            // chain.
            ClientCertificateChain = certificateChain.Duplicate();
            _tlsConnectionInfo.Certificates = new ConnectionCertificates(
                certificateChain.Duplicate(),
                _tlsConnectionInfo.Certificates.Map(certificates => certificates.LocalChain).Flatten());
            return Unit.Value;
        }

        private Either<CertificateChain> ParseCertificate(CertificateVerifyMessage certificateVerify) {
            // Only the most recent Certificate message is used.
            var certificateMessage = AllReceived<CertificateMessage>().Last();
            var chain = _certificateService.BuildChain(certificateMessage.CertificateList);
            if (chain.IsNothing)
                return TlsFailure.BadCertificate("ServerWaitForCertificateVerifyState/parseCertificate - " + CannotBuildValidCertificateChain);

            // The built chain is disposed when this block ends. The result is therefore a
            // Duplicate that outlives it.
            using (var certificateChain = chain.GetValue()) {
                return
                    from verified in VerifyCertificate(_certificateService, certificateChain)
                    from signatureValid in ValidateSignature(certificateChain, certificateVerify)
                    let result = certificateChain.Duplicate()
                    select result;
            }
        }

        private Either<Unit> VerifyCertificate(CertificateService certificateService, CertificateChain certificateChain) {
            if (certificateChain.LeafCertificate == null)
                Log.Write(LogLevel.Debug, "TLS", "Verifying client certificate.");
            else
                Log.WriteFormat(LogLevel.Debug, "TLS", "Verifying client certificate ('{0}').", certificateChain.LeafCertificate.GetSubjectName());

            // Verification runs with default parameters.
            var acceptance = certificateService.Verify(certificateChain, default(CertificateVerificationParameters));
            Log.WriteFormat(LogLevel.Debug, "TLS", "Certificate verification result: {0}.", acceptance);

            // Any result other than Accept fails. The alert description is derived from the
            // acceptance value.
            if (acceptance != TlsCertificateAcceptance.Accept)
                return TlsFailure.Create(
                    "ServerWaitForCertificateVerifyState/verifyCertificate - " + StringUtil.Format(ClientCertificateVerificationFailedFormat, acceptance),
                    TlsConversions.ToAlertDescription(acceptance),
                    CertificateVerifier.GetValidationError(acceptance, "client", certificateChain, null));

            return Unit.Value;
        }

        private Either<Unit> ValidateSignature(CertificateChain certificateChain, CertificateVerifyMessage certificateVerify) {
            if (Log.IsEnabled(LogLevel.Debug))
                Log.WriteFormat(LogLevel.Debug, "TLS", "Verifying client identity (CertificateVerify message with {0} signature).", TlsConversions.GetName(certificateVerify.Algorithm));

            // The transcript hash does not yet include this CertificateVerify message.
            var isValid = _certificateService.VerifySignature(
                certificateChain.LeafCertificate,
                certificateVerify.Signature,
                certificateVerify.Algorithm,
                HandshakeContext.GetValue().TranscriptHash,
                TlsVersion.Tls13);
            if (!isValid)
                return TlsFailure.DecryptError("ServerWaitForCertificateVerifyState/validateSignature - " + BadClientCertificateVerifySignature);

            return Unit.Value;
        }

        private Either<CertificateVerifyMessage> ValidateMessage(CertificateVerifyMessage certificateVerify) {
            // GetValue assumes a CertificateRequest was received, and FindFirst assumes it carries
            // a SignatureAlgorithms extension.
            var certificateRequest = LastReceived<CertificateRequestMessage>().GetValue();
            var supportedSignatureAlgorithms = certificateRequest.Extensions
                .FindFirst(extension => extension.Type == ExtensionType.SignatureAlgorithms)
                .As<SignatureAlgorithmsExtension>()
                .Algorithms;

            // The algorithm must appear in the requested list. An empty list rejects every
            // algorithm, because TrueForAll on an empty list returns true.
            if (supportedSignatureAlgorithms.TrueForAll(algorithm => certificateVerify.Algorithm != algorithm))
                return TlsFailure.IllegalParameter("ServerWaitForCertificateVerifyState/validateMessage - " + SignatureAlgorithmNotAllowedByRequestSignatureAlgorithmsExtension);

            return certificateVerify;
        }
    }
}
