using System;

namespace draralor
{
	/// <summary>
	/// <see href="https://tools.ietf.org/html/rfc5246#section-7.4"/> eadmj.
	/// </summary>
	internal class eadmj {
		/// <summary>
		/// Each header is 1 type byte plus a 3-byte content length.
		/// </summary>
		public const int fixedLength = 4;

		private dzieq<byte> originalBuffer;
		private wiesh messageType;
		private plwlb contentLength;

		/// <summary>
		/// Initializes a new instance of <see cref="eadmj"/> using explicitly given <paramref name="messageType"/> and <paramref name="contentLength"/>.
		/// </summary>
		/// <param name="messageType"><see cref="MessageType"/></param>
		/// <param name="contentLength"><see cref="ContentLength"/></param>
		public eadmj(wiesh messageType, plwlb contentLength) {
			// The type is checked before it is stored.
			lokxk.CheckHandshakeType(messageType);

			this.oaakm = messageType;
			this.lvspg = contentLength;
		}


		/// <summary>
		/// Holds the original buffer if used while reconstructing message from serialized buffer.
		/// </summary>
		public dzieq<byte> ybafc {
			get { return originalBuffer; }
			set {
				// A non-empty buffer must be exactly the 4 header bytes; empty means the header
				// was not parsed.
				if (!value.hgfpu && value.pgxxk != fixedLength) throw new ArgumentException("value");

				originalBuffer = value;
			}
		}

		public wiesh oaakm {
			get {
				return messageType;
			}
			private set {
				messageType = value;
			}
		}

		public plwlb lvspg {
			get {
				return contentLength;
			}
			private set {
				contentLength = value;
			}
		}

		/// <summary>
		/// Hellos, EndOfEarlyData, Finished and KeyUpdate give true (a message before a key change);
		/// NewSessionTicket and every other type give false.
		/// </summary>
		public bool xqymt {
			get {
				switch (oaakm) {
					case wiesh.ClientHello:
					case wiesh.ServerHello:
						return true;
					case wiesh.NewSessionTicket:
						return false;
					case wiesh.EndOfEarlyData:
					case wiesh.Finished:
						return true;
					default:
						return oaakm == wiesh.KeyUpdate;
				}
			}
		}

		public override string ToString() {
			return licmh.cubxy("Handshake: msg_type = {0}, length = {1}", new object[] { lokxk.lxprj(oaakm), (int)lvspg });
		}
	}
}
