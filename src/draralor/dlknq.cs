using System;
using Rebex.Utils;

namespace draralor {
	/// <summary>
	/// TLS Finished handshake message.
	/// </summary>
	internal class dlknq : sbnsj {
		public const string TypeName = "Finished";

		[ReadOnlyField] private dzieq<byte> verifyData;

		/// <summary>
		/// A null header means the message is built locally; otherwise the header type must be
		/// Finished.
		/// </summary>
		public dlknq(eadmj header, dzieq<byte> verifyData) : base(header) {
			if (header != null && header.oaakm != wiesh.Finished) throw new ArgumentException("header");
			// Empty verify data is rejected, so aujrq is never empty.
			if (verifyData.hgfpu) throw new ArgumentException("verifyData");

			this.verifyData = verifyData;
		}

		public dlknq(dzieq<byte> verifyData) : this(null, verifyData) { }

		/// <summary>
		/// Gets a verification keyed hash of all the previous handshake messages.
		/// </summary>
		public dzieq<byte> aujrq {
			get {
				oxrlt();
				return verifyData;
			}
		}

		public override string tarnj() { oxrlt(); return TypeName; }

		public override string ToString() {
			oxrlt();
			return tarnj();
		}

		/// <summary>
		/// The body is only the verify data, with no length prefix; the size depends on the hash,
		/// for example 32 bytes.
		/// </summary>
		protected override int gzqbl() { return aujrq.pgxxk; }

		protected override wiesh pklfb() { return wiesh.Finished; }

		protected override mmylx<mptrx> dvywq(nntla connectionState) { return connectionState.kfjql(this); }
	}
}
