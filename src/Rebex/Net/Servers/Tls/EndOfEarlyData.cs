using System;
using Rebex;

namespace Rebex.Net.Servers.Tls
{
	/// <summary>
	/// TLS EndOfEarlyData handshake message.
	/// </summary>
	internal class EndOfEarlyData : HandshakeMessageBase {

		/// <summary>
		/// A null header means the message is built locally; a parsed header must have the
		/// EndOfEarlyData type.
		/// </summary>
		public EndOfEarlyData(HandshakeMessageHeader header) : base(header) { if (header != null && header.MessageType != TlsHandshakeMessageType.EndOfEarlyData) throw new ArgumentException("header"); }

		public EndOfEarlyData() : this(null) { }


		public override string GetTypeName() { CheckPatched(); return "EndOfEarlyData"; }


		/// <summary>
		/// EndOfEarlyData has an empty body.
		/// </summary>
		protected override int GetBodyLengthDataPart() { return 0; }

		protected override TlsHandshakeMessageType GetHandshakeMessageType() { return TlsHandshakeMessageType.EndOfEarlyData; }

		protected override ProcessingResult<SuccessfulHandshakeTransitionBase> ProcessBy(StateMachineBase stateMachine) { return stateMachine.Process(this); }
	}
}
