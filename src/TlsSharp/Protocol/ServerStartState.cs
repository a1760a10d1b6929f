using System.Linq;

namespace TlsSharp.Protocol {
    /// <summary>
    /// == SERVER TLS STATE ==
    /// Initial handshake state. Keeps the start parameters and moves on to the
    /// received client hello state when the client hello arrives.
    /// </summary>
    internal class ServerStartState : ServerHandshakeState {
        public ServerStartState(HandshakeConnectionStateFactory handshakeConnectionStateFactory, MessageSerializer messageSerializer, int tlsConnectionId)
            : base(handshakeConnectionStateFactory, messageSerializer, TlsVersion.Tls13, ServerStateType.Start, tlsConnectionId, Maybe<SessionParameters>.Nothing)
        {
        }

        protected override Either<StateTransition> ProcessStart(ServerStartMessage message)
        {
            // The transcript is updated before the parameters are stored, so a failed transcript
            // update leaves Parameters unchanged. On success the state stays as it is.
            return
                from transcript in UpdateTranscript(message)
                from stored in StoreParameters(message.Parameters)
                select new StateTransition(this);
        }

        private Either<Unit> StoreParameters(ServerParameters parameters)
        {
            Parameters = parameters;
            return Unit.Value;
        }

        protected override Either<StateTransition> ProcessClientHello(ClientHelloMessage message)
        {
            // An existing ReceivedClientHello state is reused if one is known. A repeated client
            // hello then returns to that same state object instead of creating a second one.
            return
                from transcript in UpdateTranscript(message)
                let existingState = KnownStates.SingleOrDefault(state => state.StateType == ServerStateType.ReceivedClientHello)
                let nextState = existingState ?? ServerStates.Create(this, ServerStateType.ReceivedClientHello, HandshakeConnectionStateFactory)
                select new StateTransition(nextState);
        }

        public void SetPreSharedKeyForTesting(int preSharedKey)
        {
            // Throws if a pre-shared key is already set, so it can be assigned only once.
            ThrowIfPreSharedKeyIsSet();
            PreSharedKey = preSharedKey;
        }
    }
}
