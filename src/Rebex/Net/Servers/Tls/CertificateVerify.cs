using System;
using Rebex;
using Rebex.Utils;

namespace Rebex.Net.Servers.Tls
{
	/// <summary>
	/// TLS CertificateVerify handshake message.
	/// </summary>
	internal class CertificateVerify : HandshakeMessageBase {
		public const string TypeName = "CertificateVerify";

		private readonly SchemeAndSignature supportedSignatureAlgorithms;
		[ReadOnlyField] private ArrayView<byte> signature;


		/// <summary>
		/// A null header means the message is being assembled locally; a non-null header must carry
		/// the CertificateVerify type.
		/// </summary>
		public CertificateVerify(HandshakeMessageHeader header, SchemeAndSignature algorithm, ArrayView<byte> signature) : base(header) {
			if (header != null && header.MessageType != TlsHandshakeMessageType.CertificateVerify) throw new ArgumentException("header");
			// An empty signature is rejected, so Signature is never empty.
			if (signature.IsEmpty) throw new ArgumentException("signature");

			// The scheme is validated before it is stored, so an unsupported scheme never reaches
			// the field.
			tlsutils.CheckSignatureAndHashScheme(algorithm);

			this.supportedSignatureAlgorithms = algorithm;
			this.signature = signature;
		}

		public CertificateVerify(SchemeAndSignature algorithm, ArrayView<byte> signature) : this(null, algorithm, signature) { }


		/// <summary>
		/// Gets supported signature algorithms.
		/// </summary>
		public SchemeAndSignature SupportedSignatureAlgorithms
				{
			get {
				CheckPatched();

				return this.supportedSignatureAlgorithms;
			}
		}

		/// <summary>
		/// Gets the signature.
		/// </summary>
		public ArrayView<byte> Signature
				{
			get {
				CheckPatched();

				return this.signature;
			}
		}


		public override string GetTypeName() { return TypeName; }

		public override string ToString() {
			return MessageFormatter.Format(this, new Composer()).ToString();
		}


		/// <summary>
		/// The 4 bytes are the 2-byte signature scheme and the 2-byte signature length prefix; a
		/// 256-byte signature gives a body of 260.
		/// </summary>
		protected override int GetBodyLengthDataPart() {
			return 4 + Signature.Length;
		}

		protected override TlsHandshakeMessageType GetHandshakeMessageType() { return TlsHandshakeMessageType.CertificateVerify; }

		protected override ProcessingResult<SuccessfulHandshakeTransitionBase> ProcessBy(StateMachineBase stateMachine) { return stateMachine.Process(this); }
	}
}
