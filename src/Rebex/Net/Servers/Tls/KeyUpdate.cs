using System;
using System.Linq;
using Rebex;

namespace Rebex.Net.Servers.Tls
{
	/// <summary>
	/// TLS KeyUpdate handshake message.
	/// </summary>
	internal class KeyUpdate : HandshakeMessageBase
	{
		public const string TypeName = "KeyUpdate";

		private readonly TlsKeyUpdationType requestKeyUpdation;

		/// <summary>
		/// Instantiates a new instance of <see cref="KeyUpdate"/>.
		/// </summary>
		/// <param name="header">Full header <see cref="HandshakeMessageHeader"/> if being constructed from serialized buffer, <see langword="null"/> if being assembled..</param>
		/// <param name="requestUpdate">New key negotiation request to be used.</param>
		public KeyUpdate(HandshakeMessageHeader header, TlsKeyUpdationType requestUpdate) : base(header) {
			// A null header means the message is assembled locally; otherwise the header type must
			// be KeyUpdate.
			if (header != null && header.MessageType != TlsHandshakeMessageType.KeyUpdate) throw new ArgumentException("header");

			// The request value is validated before it is stored, because it is sent as a single
			// byte.
			tlsutils.CheckKeyUpdationRequest(requestUpdate);
			this.requestKeyUpdation = requestUpdate;
		}

		/// <summary>
		/// Instantiates a new instance of <see cref="KeyUpdate"/>.
		/// </summary>
		/// <param name="requestUpdate">New key negotiation request to be used.</param>
		public KeyUpdate(TlsKeyUpdationType requestUpdate) : this(null, requestUpdate) { }



		/// <summary>
		/// Gets <see cref="TlsKeyUpdationType"/> being a requested type of key update processing
		/// </summary>
		public TlsKeyUpdationType RequestKeyUpdation {
			get {
				CheckPatched();
				return requestKeyUpdation;
			}
		}

		public override string GetTypeName() { CheckPatched(); return TypeName; }

		public override string ToString() {
			CheckPatched();
			return MessageFormatter.Format(this, new Composer()).ToString();
		}

		/// <summary>
		/// The body is always one byte.
		/// </summary>
		protected override int GetBodyLengthDataPart() { return 1; } // one byte carrying <see cref="RequestKeyUpdation"/> value

		protected override TlsHandshakeMessageType GetHandshakeMessageType() { return TlsHandshakeMessageType.KeyUpdate; }

		protected override ProcessingResult<SuccessfulHandshakeTransitionBase> ProcessBy(StateMachineBase stateMachine) { return stateMachine.Process(this); }
	}
}
