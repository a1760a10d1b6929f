namespace draralor {
    /// <summary>
    /// == SERVER TLS STATE ==
    /// Waits until the server flight has been sent. If a certificate request was
    /// sent, the client certificate is awaited next, otherwise the client finished.
    /// </summary>
    internal class owrjh : qgtic {
        public owrjh(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, qgtic previousState)
            : base(handshakeConnectionStateFactory, messageSerializer, previousState, bgtxa.xltah)
        {
        }

        protected override mmylx<mptrx> aqgsk(ohypl message)
        {
            // Base processing runs first. Its sent messages are carried into the new transition.
            return
                from result in base.aqgsk(message)
                from nextState in SelectNextState(message)
                select new mptrx(nextState, result.xerdv);
        }

        private mmylx<nntla> SelectNextState(ohypl message)
        {
            // GetValue assumes the message carries a transition.
            var transition = message.tmcpu.rfcmq();
            // The branch depends on whether a CertificateRequest was actually sent in this flight,
            // not on configuration.
            var certificateRequested = transition.xerdv.yrjuo(sent => sent.xjckx.wqnfw.oaakm == wiesh.CertificateRequest);
            return rlphg.trabs(certificateRequested
                ? sdavh.bveum(this, bgtxa.vwung, yuyxq)
                : sdavh.bveum(this, bgtxa.nlsjb, yuyxq));
        }
    }
}
