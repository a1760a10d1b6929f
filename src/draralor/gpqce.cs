namespace draralor
{
	/// <summary>
	/// Represents message indicationg that client has disconnected (or at least closed communication for writing).
	/// </summary>
	internal class gpqce : sbnsj {
		/// <summary>
		/// Pseudo-messages signal events to the state machine and have no body on the wire.
		/// </summary>
		public override bool wqhss { get { oxrlt(); return true; } }

		public override string tarnj() {
			oxrlt();
			return "ClientDisconnected";
		}

		protected override mmylx<mptrx> dvywq(nntla connectionState) { return connectionState.hfpmk(this); }

		/// <summary>
		/// The indication carries no data, so the body length is always zero.
		/// </summary>
		protected override int gzqbl() { return 0; }

		protected override wiesh pklfb() { return wiesh.evckz; }
	}
}
