namespace TlsSharp.Protocol {
    /// <summary>
    /// == SERVER TLS STATE ==
    /// Waits until the server flight has been sent. If a certificate request was
    /// sent, the client certificate is awaited next, otherwise the client finished.
    /// </summary>
    internal class ServerWaitFlight2State : ServerHandshakeState {
        public ServerWaitFlight2State(HandshakeConnectionStateFactory handshakeConnectionStateFactory, MessageSerializer messageSerializer, ServerHandshakeState previousState)
            : base(handshakeConnectionStateFactory, messageSerializer, previousState, ServerStateType.WaitFlight2)
        {
        }

        protected override Either<StateTransition> ProcessFlightSent(FlightSentMessage message)
        {
            // Base processing runs first. Its sent messages are carried into the new transition.
            return
                from result in base.ProcessFlightSent(message)
                from nextState in SelectNextState(message)
                select new StateTransition(nextState, result.SentMessages);
        }

        private Either<TlsState> SelectNextState(FlightSentMessage message)
        {
            // GetValue assumes the message carries a transition.
            var transition = message.Transition.GetValue();
            // The branch depends on whether a CertificateRequest was actually sent in this flight,
            // not on configuration.
            var certificateRequested = transition.SentMessages.Exists(sent => sent.Message.Header.Type == HandshakeType.CertificateRequest);
            return Either.Return(certificateRequested
                ? ServerStates.Create(this, ServerStateType.WaitForCertificate, HandshakeConnectionStateFactory)
                : ServerStates.Create(this, ServerStateType.WaitForFinished, HandshakeConnectionStateFactory));
        }
    }
}
