using System.Linq;


namespace Rebex.Net.Servers.Tls
{
	/// <summary>
	/// Represents a pseudo-message indicating that upon return from the message processor call, the algorithm should read the rest of the pseudo-message KeyUpdate
	/// </summary>
	internal class InitKeyUpdatePseudoMessage : HandshakeMessageBase {
		/// <summary>
		/// Pseudo-message with no body; it tells the processor to go on and read the KeyUpdate.
		/// </summary>
		public override bool IsPseudoMessage { get { CheckPatched(); return true; } }

		public override string GetTypeName() { CheckPatched(); return "InitKeyUpdatePseudoMessage"; }

		protected override ProcessingResult<SuccessfulHandshakeTransitionBase> ProcessBy(StateMachineBase stateMachine) { return stateMachine.Process(this); }

		protected override int GetBodyLengthDataPart() { return 0; }

		protected override TlsHandshakeMessageType GetHandshakeMessageType() { return TlsHandshakeMessageType.InitKeyUpdate; }
	}
}
