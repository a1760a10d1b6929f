/*
 * Server handshake state for a connected session, built from the previous state and tagged
 * Connected.
 */
namespace TlsSharp.Protocol {
    /// <summary>
    /// == SERVER TLS STATE ==
    /// Handshake state - connected.
    /// </summary>
    internal class ServerConnectedState : ServerHandshakeState {
        public ServerConnectedState(HandshakeConnectionStateFactory handshakeConnectionStateFactory, MessageSerializer messageSerializer, ServerHandshakeState previousState)
            : base(handshakeConnectionStateFactory, messageSerializer, previousState, ServerStateType.Connected) {
        }

        /// <summary>
        /// Forwards to the base implementation unchanged, so application data is handled exactly as
        /// ServerHandshakeState handles it.
        /// </summary>
        protected override Either<StateTransition> ProcessApplicationData(ApplicationDataMessage message) {
            return base.ProcessApplicationData(message);
        }
    }
}
