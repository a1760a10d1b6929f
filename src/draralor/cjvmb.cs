using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Utils;

namespace draralor
{
	/// <summary>
	/// TLS NewSessionTicket handshake message.
	/// </summary>
	internal class cjvmb :
			sbnsj,
			// default extension container
			dnbcv
	{
		public const string TypeName = "NewSessionTicket";

		private readonly uint ticketLifeTime;
		private readonly uint ticketAgeAdd;

		[ReadOnlyField] private dzieq<byte> ticketNonce;
		[ReadOnlyField] private dzieq<byte> ticket;

		[ReadOnlyField] private dzieq<vdxbb> extensions;
		private dnbcv handshakeMessageExtensionContainer;

		/// <summary>
		/// Initializes a new instance of <see cref="cjvmb"/>.
		/// </summary>
		/// <param name="header">the full header, if serializing ticket back from encrypted buffer, otherwise null</param>
		/// <param name="ticketLifeTime"><see cref="xqhbk"/></param>
		/// <param name="ticketAgeAdd"><see cref="srocf"/></param>
		/// <param name="ticketNonce"><see cref="siuje"/></param>
		/// <param name="ticket"><see cref="vfwfe"/></param>
		/// <param name="extensions"><see cref="pypko"/></param>
		public cjvmb(eadmj header,
			uint ticketLifeTime, uint ticketAgeAdd, dzieq<byte> ticketNonce, dzieq<byte> ticket, dzieq<vdxbb> extensions
		) : base(header) {
			// A null header means the message is assembled locally; otherwise the header type must
			// be cjvmb.
			if (header != null && header.oaakm != wiesh.NewSessionTicket) throw new ArgumentException("header");
			// The ticket must be non-empty; the nonce and extensions may be empty.
			if (ticket.hgfpu) throw new ArgumentException("ticket");

			this.ticketLifeTime = ticketLifeTime;
			this.ticketAgeAdd = ticketAgeAdd;
			this.ticketNonce = ticketNonce;
			this.ticket = ticket;
			this.extensions = extensions;

			// The container is built once from the extensions given here.
			this.handshakeMessageExtensionContainer = ywdow.mwuzf(this.extensions);
		}

		/// <param name="ticketLifeTime"><see cref="xqhbk"/></param>
		/// <param name="ticketAgeAdd"><see cref="srocf"/></param>
		/// <param name="ticketNonce"><see cref="siuje"/></param>
		/// <param name="ticket"><see cref="vfwfe"/></param>
		/// <param name="extensions"><see cref="pypko"/></param>
		public cjvmb(
			uint ticketLifeTime, uint ticketAgeAdd, dzieq<byte> ticketNonce, dzieq<byte> ticket, dzieq<vdxbb> extensions
		) : this(null, ticketLifeTime, ticketAgeAdd, ticketNonce, ticket, extensions) { }

		/// <summary>
		/// Creates a <see cref="cjvmb"/> message without any (empty) extentions from <paramref name="newSessionTicket"/>.
		/// </summary>
		/// <param name="newSessionTicket">source for this message's members</param>
		public cjvmb(sbrww newSessionTicket) : this(newSessionTicket.pjwnl, newSessionTicket.vuely, newSessionTicket.mpbfg, newSessionTicket.pgzuq, dzieq<vdxbb>.pklaw) { }



		/// <summary>
		/// Gets the ticket lifetime.
		/// </summary>
		public uint xqhbk {
			get {
				oxrlt();
				return ticketLifeTime;
			}
		}

		/// <summary>
		/// Gets the value added to the ticket age.
		/// </summary>
		public uint srocf {
			get {
				oxrlt();
				return ticketAgeAdd;
			}
		}

		/// <summary>
		/// Gets the ticket nonce.
		/// </summary>
		public dzieq<byte> siuje {
			get {
				oxrlt();
				return ticketNonce;
			}
		}

		/// <summary>
		/// Gets the ticket.
		/// </summary>
		public dzieq<byte> vfwfe {
			get {
				oxrlt();
				return ticket;
			}
		}

		/// <summary>
		/// Creates a <see cref="sbrww"/> with same values for <see cref="sbrww.pjwnl"/>, <see cref="sbrww.vuely"/>, <see cref="sbrww.mpbfg"/> and <see cref="sbrww.pgzuq"/> as this message.
		/// </summary>
		/// <returns>new <see cref="sbrww"/> instance data.</returns>
		public sbrww kmknt() {
			oxrlt();

			// Extensions are not carried into the result, so converting back gives a message with
			// no extensions.
			return new sbrww(
				xqhbk, srocf, siuje, vfwfe
			);
		}

		public override string tarnj() { oxrlt(); return TypeName; }

		/// <summary>
		/// Gets the extensions.
		/// </summary>
		public dzieq<vdxbb> pypko {
			get {
				oxrlt();
				return extensions;
			}
		}

		#region Implementation of dnbcv

		public IEnumerable<vdxbb> rixbd(hvxvq tlsExtensionType) {
			oxrlt();
			return handshakeMessageExtensionContainer.rixbd(tlsExtensionType);
		}

		public int pzont() {
			oxrlt();
			return handshakeMessageExtensionContainer.pzont();
		}

		public bool lhcvv(hvxvq tlsExtensionType) {
			oxrlt();
			return handshakeMessageExtensionContainer.lhcvv(tlsExtensionType);
		}
		#endregion


		#region Overrides

		public override string ToString() {
			oxrlt();

			return tarnj();
		}

		protected override int gzqbl() {
			// The lifetime and age-add fields are fixed 4-byte values; the nonce has a 1-byte
			// length prefix.
			var length = 9; // 4 bytes of ticketLifeTime, 4 bytes of ticketAgeAdd and 1 byte of ticketNonce's length prefix
			length += siuje.pgxxk;
			// The ticket has a 2-byte length prefix; with an 8-byte nonce, a 100-byte ticket and
			// no extensions the body is 9 + 8 + 2 + 100 + 2 = 121.
			length += 2; // (2-byte length of ticket) + ticket
			length += vfwfe.pgxxk;
			length += 2; // 2-byte length of extensions) + extensions
			length += pzont();
			return length;
		}

		protected override wiesh pklfb() { return wiesh.NewSessionTicket; }

		protected override mmylx<mptrx> dvywq(nntla connectionState) { return connectionState.qzeaq(this); }
		#endregion
	}
}
