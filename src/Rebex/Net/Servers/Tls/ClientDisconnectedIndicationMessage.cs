namespace Rebex.Net.Servers.Tls
{
	/// <summary>
	/// Represents message indicationg that client has disconnected (or at least closed communication for writing).
	/// </summary>
	internal class ClientDisconnectedIndicationMessage : HandshakeMessageBase {
		/// <summary>
		/// Pseudo-messages signal events to the state machine and have no body on the wire.
		/// </summary>
		public override bool IsPseudoMessage { get { CheckPatched(); return true; } }

		public override string GetTypeName() {
			CheckPatched();
			return "ClientDisconnected";
		}

		protected override ProcessingResult<SuccessfulHandshakeTransitionBase> ProcessBy(StateMachineBase stateMachine) { return stateMachine.Process(this); }

		/// <summary>
		/// The indication carries no data, so the body length is always zero.
		/// </summary>
		protected override int GetBodyLengthDataPart() { return 0; }

		protected override TlsHandshakeMessageType GetHandshakeMessageType() { return TlsHandshakeMessageType.ClientDisconnected; }
	}
}
