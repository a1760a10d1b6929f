using System;
using System.Linq;
using Rebex;

namespace Rebex.Net.Servers.Tls
{
	/// <summary>
	/// <see href="https://tools.ietf.org/html/rfc5246#section-7.4"/> HandshakeMessageHeader.
	/// </summary>
	internal class HandshakeMessageHeader {
		/// <summary>
		/// Each header is 1 type byte plus a 3-byte content length.
		/// </summary>
		public const int fixedLength = 4;

		private ArrayView<byte> originalBuffer;
		private TlsHandshakeMessageType messageType;
		private UInt24 contentLength;

		/// <summary>
		/// Initializes a new instance of <see cref="HandshakeMessageHeader"/> using explicitly given <paramref name="messageType"/> and <paramref name="contentLength"/>.
		/// </summary>
		/// <param name="messageType"><see cref="MessageType"/></param>
		/// <param name="contentLength"><see cref="ContentLength"/></param>
		public HandshakeMessageHeader(TlsHandshakeMessageType messageType, UInt24 contentLength) {
			// The type is checked before it is stored.
			tlsutils.CheckHandshakeMessageType(messageType);

			this.MessageType = messageType;
			this.ContentLength = contentLength;
		}


		/// <summary>
		/// Holds the original buffer if used while reconstructing message from serialized buffer.
		/// </summary>
		public ArrayView<byte> OriginalBuffer {
			get { return originalBuffer; }
			set {
				// A non-empty buffer must be exactly the 4 header bytes; empty means the header
				// was not parsed.
				if (!value.IsEmpty && value.Length != fixedLength) throw new ArgumentException("value");

				originalBuffer = value;
			}
		}

		public TlsHandshakeMessageType MessageType {
			get {
				return messageType;
			}
			private set {
				messageType = value;
			}
		}

		public UInt24 ContentLength {
			get {
				return contentLength;
			}
			private set {
				contentLength = value;
			}
		}

		/// <summary>
		/// Hellos, EndOfEarlyData, Finished and KeyUpdate give true; HelloVerifyRequest,
		/// NewSessionTicket and every other type give false.
		/// </summary>
		public bool IsEncryptable {
			get {
				switch (MessageType) {
					case TlsHandshakeMessageType.ClientHello:
					case TlsHandshakeMessageType.ServerHello:
						return true;
					case TlsHandshakeMessageType.HelloVerifyRequest:
					case TlsHandshakeMessageType.NewSessionTicket:
						return false;
					case TlsHandshakeMessageType.EndOfEarlyData:
					case TlsHandshakeMessageType.Finished:
						return true;
					default:
						return MessageType == TlsHandshakeMessageType.KeyUpdate;
				}
			}
		}

		public override string ToString() {
			var c = new Composer();

			c.AddQuoted("Handshake");
			c.AddField("msg_type", tlsutils.MessageTypeToString(MessageType));
			c.AddField("length", ContentLength);

			return c.End().ToString();
		}
	}
}
