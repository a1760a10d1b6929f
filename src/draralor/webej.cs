using System;
using System.Linq;

namespace draralor
{
	/// <summary>
	/// TLS KeyUpdate handshake message.
	/// </summary>
	internal class webej : sbnsj
	{
		public const string TypeName = "KeyUpdate";

		private readonly nuitc requestKeyUpdation;

		/// <summary>
		/// Instantiates a new instance of <see cref="KeyUpdate"/>.
		/// </summary>
		/// <param name="header">Full header <see cref="eadmj"/> if being constructed from serialized buffer, <see langword="null"/> if being assembled..</param>
		/// <param name="requestUpdate">New key negotiation request to be used.</param>
		public webej(eadmj header, nuitc requestUpdate) : base(header) {
			// A null header means the message is assembled locally; otherwise the header type must
			// be webej.
			if (header != null && header.oaakm != wiesh.KeyUpdate) throw new ArgumentException("header");

			// The request value is validated before it is stored, because it is sent as a single
			// byte.
			lokxk.CheckKeyUpdateRequest(requestUpdate);
			this.requestKeyUpdation = requestUpdate;
		}

		/// <summary>
		/// Instantiates a new instance of <see cref="KeyUpdate"/>.
		/// </summary>
		/// <param name="requestUpdate">New key negotiation request to be used.</param>
		public webej(nuitc requestUpdate) : this(null, requestUpdate) { }



		/// <summary>
		/// Gets <see cref="nuitc"/> being a requested type of key update processing
		/// </summary>
		public nuitc rrvqp {
			get {
				oxrlt();
				return requestKeyUpdation;
			}
		}

		public override string tarnj() { oxrlt(); return TypeName; }

		public override string ToString() {
			oxrlt();
			return tarnj();
		}

		/// <summary>
		/// The body is always one byte.
		/// </summary>
		protected override int gzqbl() { return 1; } // one byte carrying <see cref="rrvqp"/> value

		protected override wiesh pklfb() { return wiesh.KeyUpdate; }

		protected override mmylx<mptrx> dvywq(nntla connectionState) { return connectionState.ejjll(this); }
	}
}
