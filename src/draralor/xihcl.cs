namespace draralor {
    /// <summary>
    /// == SERVER TLS STATE ==
    /// Handshake state - waits for the client Certificate message. The request
    /// context must be empty and the certificate list may only be empty when no
    /// client certificate is required.
    /// </summary>
    internal class xihcl : qgtic {
        private const string EmptyCertificateRequestContextError = "CertificateMessage.CertificateRequestContext should be empty.";
        private const string ClientCertificateRequiredButNotPresentError = "Client certificate is required, but Certificate.CertificateList is empty.";

        public xihcl(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, qgtic previousState)
            : base(handshakeConnectionStateFactory, messageSerializer, previousState, bgtxa.vwung)
        {
        }

        protected override mmylx<mptrx> bhtgc(iwhee message)
        {
            // The message enters the transcript before the format checks run. A later
            // CertificateVerify hash therefore covers it.
            return
                from transcript in yoxkl(message)
                from content in ValidateMessageFormat(message)
                from nextState in SelectNextState(message)
                select new mptrx(nextState);
        }

        private mmylx<iwhee> ValidateMessageFormat(iwhee content) {
            // Any non-empty request context is rejected with illegal_parameter.
            if (!content.lymad.hgfpu) {
                return hcgfj.gefqx("ServerWaitForCertificateState/validateMessageFormat - " + EmptyCertificateRequestContextError);
            }

            // An empty list passes only when the start message does not require a client
            // certificate. GetValue assumes a ServerStartMessage was received.
            if (content.hzvfx.hgfpu && bhihc<ohxfb>().rfcmq().kppya()) {
                return hcgfj.CertificateRequired("ServerWaitForCertificateState/validateMessageFormat - " + ClientCertificateRequiredButNotPresentError);
            }

            return content;
        }

        /// <summary>
        /// An empty certificate list skips CertificateVerify, because there is no key whose
        /// possession could be proven.
        /// </summary>
        private mmylx<nntla> SelectNextState(iwhee content) {
            return rlphg.trabs(sdavh.bveum(
                this,
                content.hzvfx.hgfpu
                ? bgtxa.nlsjb
                : bgtxa.cdvjy,
                yuyxq));
        }
    }
}
