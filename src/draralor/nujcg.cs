namespace draralor
{
	/// <summary>
	/// A pseudo handshake message (kind hxlwm) standing for "no whole message yet": it carries the
	/// number of bytes still needed, and the handshake processor filters it out (almjj.sdvxz).
	/// </summary>
	internal sealed class nujcg : sbnsj
	{
		private readonly int missingLength;

		public nujcg(int missingLength)
		{
			this.missingLength = missingLength;
		}

		/// <summary>The number of bytes still needed, the record header included.</summary>
		public int vrfbj
		{
			get { return missingLength; }
		}

		public override string tarnj()
		{
			return licmh.cubxy("IncompleteMessage ({0} bytes missing)", new object[] { missingLength });
		}

		protected override int gzqbl()
		{
			return 0;
		}

		protected override wiesh pklfb()
		{
			return wiesh.hxlwm;
		}

		protected override mmylx<mptrx> dvywq(nntla connectionState)
		{
			return new mmylx<mptrx>(new mptrx(connectionState));
		}
	}
}
