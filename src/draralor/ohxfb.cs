using System;

namespace draralor
{
	/// <summary>
	/// Represents a pseudo-message carrying server's handshake settings.
	/// </summary>
	internal class ohxfb : sbnsj {
		private const string handshakeStartedMessage = "ServerHandshakeStart";

		private readonly njuhw handshakeSettings;

		public ohxfb(njuhw handshakeSettings) {
			if (handshakeSettings == null) throw new ArgumentNullException("handshakeSettings");
			this.handshakeSettings = handshakeSettings;
		}

		public njuhw mtfwp {
			get {
				oxrlt();
				return handshakeSettings;
			}
		}

		public override string tarnj() {
			oxrlt();
			return handshakeStartedMessage;
		}

		public override bool wqhss { get { oxrlt(); return true; } }

		public virtual bool zebjw() {
			oxrlt();
			// Without parameters, no client certificate is requested.
			return handshakeSettings.hpani.odmne(s =>
															s.CertificatePolicy == Rebex.Net.TlsCertificatePolicy.AllowClientCertificate
														 || s.CertificatePolicy == Rebex.Net.TlsCertificatePolicy.RequireClientCertificate,
				() => false
			);
		}

		public virtual bool kppya() {
			oxrlt();
			// Only RequireClientCertificate makes a client certificate required;
			// AllowClientCertificate only requests it.
			return handshakeSettings.hpani.odmne(s =>
															s.CertificatePolicy == Rebex.Net.TlsCertificatePolicy.RequireClientCertificate,
				() => false
			);
		}

		protected override int gzqbl() { return 0; }

		protected override wiesh pklfb() { return wiesh.tlspl; }

		protected override mmylx<mptrx> dvywq(nntla connectionState) { return connectionState.ksxhh(this); }

	}
}
