using System;

namespace draralor
{
	/// <summary>
	/// Represents pseudo-message indicating that no parsable message is in the buffer.
	/// </summary>
	internal class nujcg : sbnsj {
		/// <summary>
		/// This shared instance reports zero required bytes.
		/// </summary>
		public static readonly nujcg Instance = new nujcg();

		private readonly int requiredBytesForFullMessage;

		public nujcg() : this(0) { }

		public nujcg(int requiredBytesForFullMessage) : base() {
			// A negative count is rejected; zero means no more bytes are known to be needed.
			if (requiredBytesForFullMessage < 0) throw new ArgumentOutOfRangeException("requiredBytesForFullMessage");
			this.requiredBytesForFullMessage = requiredBytesForFullMessage;
		}

		public int vrfbj {
			get {
				oxrlt();
				return this.requiredBytesForFullMessage;
			}
		}

		public override string tarnj() { oxrlt(); return "EmptyPseudoMessage"; }

		/// <summary>
		/// The reported length is the byte count still missing, not a real body size.
		/// </summary>
		protected override int gzqbl() { return vrfbj; }

		protected override wiesh pklfb() { return wiesh.hxlwm; }

		/// <summary>
		/// This marks no message; the state machine must never receive it, so processing it always
		/// throws.
		/// </summary>
		protected override mmylx<mptrx> dvywq(nntla stateMachine) { throw new InvalidOperationException(); }
	}
}
