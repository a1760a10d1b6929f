namespace draralor
{
	/// <summary>
	/// Represents a pseudo-message that signals entering new protocol state.
	/// </summary>
	internal class ohypl : sbnsj {
		/// <summary>
		/// Returns single static istance this kind of pseudo message.
		/// </summary>
		public static ohypl cjmgc { get { return instance; } }

		/// <summary>
		/// The shared instance carries no previous transition result.
		/// </summary>
		private static readonly ohypl instance = new ohypl();
		private const string AllowedChangesEncryptionStateMessage = "EntryNewStatePseudoMessage";

		private deqwe<mptrx> lastHandshakeTransitionResult;

		/// <summary>
		/// A null argument is normalised to None, so tmcpu is never null.
		/// </summary>
		public ohypl(deqwe<mptrx> lastHandshakeTransitionResult) : base() { this.lastHandshakeTransitionResult = lastHandshakeTransitionResult ?? deqwe<mptrx>.pmvke; }

		ohypl() : this(deqwe<mptrx>.pmvke) { }

		/// <summary>
		/// Unlike the other members, this getter skips CheckPatched.
		/// </summary>
		public deqwe<mptrx> tmcpu {
			get {
				return lastHandshakeTransitionResult;
			} private set {
				lastHandshakeTransitionResult = value;
			}
		}

		public override bool wqhss { get { oxrlt(); return true; } }

		public override string tarnj() { oxrlt(); return AllowedChangesEncryptionStateMessage; }

		protected override int gzqbl() { return 0; }

		protected override wiesh pklfb() { return wiesh.rihhd; }

		protected override mmylx<mptrx> dvywq(nntla connectionState) { return connectionState.bhlwl(this); }
	}
}
