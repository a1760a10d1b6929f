namespace Rebex.Net.Servers.Tls
{
	/// <summary>
	/// Represents a pseudo-message that signals entering new protocol state.
	/// </summary>
	internal class EntryNewStatePseudoMessage : HandshakeMessageBase {
		/// <summary>
		/// Returns single static istance this kind of pseudo message.
		/// </summary>
		public static EntryNewStatePseudoMessage Instance { get { return instance; } }

		/// <summary>
		/// The shared instance carries no previous transition result.
		/// </summary>
		private static readonly EntryNewStatePseudoMessage instance = new EntryNewStatePseudoMessage();
		private const string AllowedChangesEncryptionStateMessage = "EntryNewStatePseudoMessage";

		private Maybe<SuccessfulHandshakeTransitionBase> lastHandshakeTransitionResult;

		/// <summary>
		/// A null argument is normalised to None, so LastHandshakeTransitionResult is never null.
		/// </summary>
		public EntryNewStatePseudoMessage(Maybe<SuccessfulHandshakeTransitionBase> lastHandshakeTransitionResult) : base() { this.lastHandshakeTransitionResult = lastHandshakeTransitionResult ?? Maybe<SuccessfulHandshakeTransitionBase>.None; }

		EntryNewStatePseudoMessage() : this(Maybe<SuccessfulHandshakeTransitionBase>.None) { }

		/// <summary>
		/// Unlike the other members, this getter skips CheckPatched.
		/// </summary>
		public Maybe<SuccessfulHandshakeTransitionBase> LastHandshakeTransitionResult {
			get {
				return lastHandshakeTransitionResult;
			} private set {
				lastHandshakeTransitionResult = value;
			}
		}

		public override bool IsPseudoMessage { get { CheckPatched(); return true; } }

		public override string GetTypeName() { CheckPatched(); return AllowedChangesEncryptionStateMessage; }

		protected override int GetBodyLengthDataPart() { return 0; }

		protected override TlsHandshakeMessageType GetHandshakeMessageType() { return TlsHandshakeMessageType.EntryNewState; }

		protected override ProcessingResult<SuccessfulHandshakeTransitionBase> ProcessBy(StateMachineBase stateMachine) { return stateMachine.Process(this); }
	}
}
