using System;

namespace draralor
{
	/// <summary>
	/// TLS EndOfEarlyData handshake message.
	/// </summary>
	internal class ufjml : sbnsj {

		/// <summary>
		/// A null header means the message is built locally; a parsed header must have the
		/// EndOfEarlyData type.
		/// </summary>
		public ufjml(eadmj header) : base(header) { if (header != null && header.oaakm != wiesh.EndOfEarlyData) throw new ArgumentException("header"); }

		public ufjml() : this(null) { }


		public override string tarnj() { oxrlt(); return "EndOfEarlyData"; }


		/// <summary>
		/// EndOfEarlyData has an empty body.
		/// </summary>
		protected override int gzqbl() { return 0; }

		protected override wiesh pklfb() { return wiesh.EndOfEarlyData; }

		protected override mmylx<mptrx> dvywq(nntla connectionState) { return connectionState.sfqjl(this); }
	}
}
