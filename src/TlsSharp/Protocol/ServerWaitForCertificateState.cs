namespace TlsSharp.Protocol {
    /// <summary>
    /// == SERVER TLS STATE ==
    /// Handshake state - waits for the client Certificate message. The request
    /// context must be empty and the certificate list may only be empty when no
    /// client certificate is required.
    /// </summary>
    internal class ServerWaitForCertificateState : ServerHandshakeState {
        private const string EmptyCertificateRequestContextError = "CertificateMessage.CertificateRequestContext should be empty.";
        private const string ClientCertificateRequiredButNotPresentError = "Client certificate is required, but Certificate.CertificateList is empty.";

        public ServerWaitForCertificateState(HandshakeConnectionStateFactory handshakeConnectionStateFactory, MessageSerializer messageSerializer, ServerHandshakeState previousState)
            : base(handshakeConnectionStateFactory, messageSerializer, previousState, ServerStateType.WaitForCertificate)
        {
        }

        protected override Either<StateTransition> ProcessCertificate(CertificateMessage message)
        {
            // The message enters the transcript before the format checks run. A later
            // CertificateVerify hash therefore covers it.
            return
                from transcript in UpdateTranscript(message)
                from content in ValidateMessageFormat(message)
                from nextState in SelectNextState(message)
                select new StateTransition(nextState);
        }

        private Either<CertificateMessage> ValidateMessageFormat(CertificateMessage content) {
            // Any non-empty request context is rejected with illegal_parameter.
            if (!content.CertificateRequestContext.IsEmpty) {
                return TlsFailure.IllegalParameter("ServerWaitForCertificateState/validateMessageFormat - " + EmptyCertificateRequestContextError);
            }

            // An empty list passes only when the start message does not require a client
            // certificate. GetValue assumes a ServerStartMessage was received.
            if (content.CertificateList.IsEmpty && LastReceived<ServerStartMessage>().GetValue().RequiresClientCertificate()) {
                return TlsFailure.CertificateRequired("ServerWaitForCertificateState/validateMessageFormat - " + ClientCertificateRequiredButNotPresentError);
            }

            return content;
        }

        /// <summary>
        /// An empty certificate list skips CertificateVerify, because there is no key whose
        /// possession could be proven.
        /// </summary>
        private Either<TlsState> SelectNextState(CertificateMessage content) {
            return Either.Return(ServerStates.Create(
                this,
                content.CertificateList.IsEmpty
                ? ServerStateType.WaitForFinished
                : ServerStateType.WaitForCertificateVerify,
                HandshakeConnectionStateFactory));
        }
    }
}
