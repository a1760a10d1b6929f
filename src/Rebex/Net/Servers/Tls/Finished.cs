using System;
using Rebex;
using Rebex.Utils;

namespace Rebex.Net.Servers.Tls {
	/// <summary>
	/// TLS Finished handshake message.
	/// </summary>
	internal class Finished : HandshakeMessageBase {
		public const string TypeName = "Finished";

		[ReadOnlyField] private ArrayView<byte> verifyData;

		/// <summary>
		/// A null header means the message is built locally; otherwise the header type must be
		/// Finished.
		/// </summary>
		public Finished(HandshakeMessageHeader header, ArrayView<byte> verifyData) : base(header) {
			if (header != null && header.MessageType != TlsHandshakeMessageType.Finished) throw new ArgumentException("header");
			// Empty verify data is rejected, so VerifyData is never empty.
			if (verifyData.IsEmpty) throw new ArgumentException("verifyData");

			this.verifyData = verifyData;
		}

		public Finished(ArrayView<byte> verifyData) : this(null, verifyData) { }

		/// <summary>
		/// Gets a verification keyed hash of all the previous handshake messages.
		/// </summary>
		public ArrayView<byte> VerifyData {
			get {
				CheckPatched();
				return verifyData;
			}
		}

		public override string GetTypeName() { CheckPatched(); return TypeName; }

		public override string ToString() {
			CheckPatched();
			return MessageFormatter.Format(this, new Composer()).ToString();
		}

		/// <summary>
		/// The body is only the verify data, with no length prefix; the size depends on the hash,
		/// for example 32 bytes.
		/// </summary>
		protected override int GetBodyLengthDataPart() { return VerifyData.Length; }

		protected override TlsHandshakeMessageType GetHandshakeMessageType() { return TlsHandshakeMessageType.Finished; }

		protected override ProcessingResult<SuccessfulHandshakeTransitionBase> ProcessBy(StateMachineBase stateMachine) { return stateMachine.Process(this); }
	}
}
