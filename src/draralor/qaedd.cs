using System.Linq;


namespace draralor
{
	/// <summary>
	/// Represents a pseudo-message indicating that upon return from the message processor call, the algorithm should read the rest of the pseudo-message KeyUpdate
	/// </summary>
	internal class qaedd : sbnsj {
		/// <summary>
		/// Pseudo-message with no body; it tells the processor to go on and read the KeyUpdate.
		/// </summary>
		public override bool wqhss { get { oxrlt(); return true; } }

		public override string tarnj() { oxrlt(); return "InitKeyUpdatePseudoMessage"; }

		protected override mmylx<mptrx> dvywq(nntla connectionState) { return connectionState.abasy(this); }

		protected override int gzqbl() { return 0; }

		protected override wiesh pklfb() { return wiesh.plyrc; }
	}
}
