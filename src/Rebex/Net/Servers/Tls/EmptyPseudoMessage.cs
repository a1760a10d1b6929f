using System;

namespace Rebex.Net.Servers.Tls
{
	/// <summary>
	/// Represents pseudo-message indicating that no parsable message is in the buffer.
	/// </summary>
	internal class EmptyPseudoMessage : HandshakeMessageBase {
		/// <summary>
		/// This shared instance reports zero required bytes.
		/// </summary>
		public static readonly EmptyPseudoMessage Instance = new EmptyPseudoMessage();

		private readonly int requiredBytesForFullMessage;

		public EmptyPseudoMessage() : this(0) { }

		public EmptyPseudoMessage(int requiredBytesForFullMessage) : base() {
			// A negative count is rejected; zero means no more bytes are known to be needed.
			if (requiredBytesForFullMessage < 0) throw new ArgumentOutOfRangeException("requiredBytesForFullMessage");
			this.requiredBytesForFullMessage = requiredBytesForFullMessage;
		}

		public int RequiredBytesForFullMessage {
			get {
				CheckPatched();
				return this.requiredBytesForFullMessage;
			}
		}

		public override string GetTypeName() { CheckPatched(); return "EmptyPseudoMessage"; }

		/// <summary>
		/// The reported length is the byte count still missing, not a real body size.
		/// </summary>
		protected override int GetBodyLengthDataPart() { return RequiredBytesForFullMessage; }

		protected override TlsHandshakeMessageType GetHandshakeMessageType() { return TlsHandshakeMessageType.EmptyPseudoMessage; }

		/// <summary>
		/// This marks no message; the state machine must never receive it, so processing it always
		/// throws.
		/// </summary>
		protected override ProcessingResult<SuccessfulHandshakeTransitionBase> ProcessBy(StateMachineBase stateMachine) { throw new InvalidOperationException(); }
	}
}
