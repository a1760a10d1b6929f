using System;

namespace Rebex.Net.Servers.Tls
{
	/// <summary>
	/// Represents a pseudo-message carrying server's handshake settings.
	/// </summary>
	internal class ServerHandshakeStartMessage : HandshakeMessageBase {
		private const string handshakeStartedMessage = "ServerHandshakeStart";

		private readonly HandshakeSettings handshakeSettings;

		public ServerHandshakeStartMessage(HandshakeSettings handshakeSettings) {
			if (handshakeSettings == null) throw new ArgumentNullException("handshakeSettings");
			this.handshakeSettings = handshakeSettings;
		}

		public HandshakeSettings HandshakeSettings {
			get {
				CheckPatched();
				return handshakeSettings;
			}
		}

		public override string GetTypeName() {
			CheckPatched();
			return handshakeStartedMessage;
		}

		public override bool IsPseudoMessage { get { CheckPatched(); return true; } }

		public virtual bool ClientCertificateRequested() {
			CheckPatched();
			// Without parameters, no client certificate is requested.
			return HandshakeSettings.Parameters.Match(s =>
															s.CertificatePolicy == TlsCertificatePolicy.AllowClientCertificate
														 || s.CertificatePolicy == TlsCertificatePolicy.RequireClientCertificate,
				() => false
			);
		}

		public virtual bool ClientCertificateRequired() {
			CheckPatched();
			// Only RequireClientCertificate makes a client certificate required;
			// AllowClientCertificate only requests it.
			return HandshakeSettings.Parameters.Match(s =>
															s.CertificatePolicy == TlsCertificatePolicy.RequireClientCertificate,
				() => false
			);
		}

		protected override int GetBodyLengthDataPart() { return 0; }

		protected override TlsHandshakeMessageType GetHandshakeMessageType() { return TlsHandshakeMessageType.ServerHandshakeStart; }

		protected override ProcessingResult<SuccessfulHandshakeTransitionBase> ProcessBy(StateMachineBase stateMachine) { return stateMachine.Process(this); }

		/// <summary>
		/// Entry takes no action here, so the settings stay available on every call.
		/// </summary>
		protected override void CheckPatched(bool entry) { }
	}
}
