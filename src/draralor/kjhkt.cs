using System;
using Rebex.Utils;

namespace draralor
{
	/// <summary>
	/// TLS CertificateVerify handshake message.
	/// </summary>
	internal class kjhkt : sbnsj {
		public const string TypeName = "CertificateVerify";

		private readonly allxv supportedSignatureAlgorithms;
		[ReadOnlyField] private dzieq<byte> signature;


		/// <summary>
		/// A null header means the message is being assembled locally; a non-null header must carry
		/// the CertificateVerify type.
		/// </summary>
		public kjhkt(eadmj header, allxv algorithm, dzieq<byte> signature) : base(header) {
			if (header != null && header.oaakm != wiesh.CertificateVerify) throw new ArgumentException("header");
			// An empty signature is rejected, so tmgpi is never empty.
			if (signature.hgfpu) throw new ArgumentException("signature");

			// The scheme is validated before it is stored, so an unsupported scheme never reaches
			// the field.
			lokxk.CheckSignatureScheme(algorithm);

			this.supportedSignatureAlgorithms = algorithm;
			this.signature = signature;
		}

		public kjhkt(allxv algorithm, dzieq<byte> signature) : this(null, algorithm, signature) { }


		/// <summary>
		/// Gets supported signature algorithms.
		/// </summary>
		public allxv ajxyv
				{
			get {
				oxrlt();

				return this.supportedSignatureAlgorithms;
			}
		}

		/// <summary>
		/// Gets the signature.
		/// </summary>
		public dzieq<byte> tmgpi
				{
			get {
				oxrlt();

				return this.signature;
			}
		}


		public override string tarnj() { return TypeName; }

		public override string ToString() {
			return tarnj();
		}


		/// <summary>
		/// The 4 bytes are the 2-byte signature scheme and the 2-byte signature length prefix; a
		/// 256-byte signature gives a body of 260.
		/// </summary>
		protected override int gzqbl() {
			return 4 + tmgpi.pgxxk;
		}

		protected override wiesh pklfb() { return wiesh.CertificateVerify; }

		protected override mmylx<mptrx> dvywq(nntla connectionState) { return connectionState.agbji(this); }
	}
}
