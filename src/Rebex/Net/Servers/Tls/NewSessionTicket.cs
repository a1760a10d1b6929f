using System;
using System.Collections.Generic;
using System.Linq;
using Rebex;
using Rebex.Utils;

namespace Rebex.Net.Servers.Tls
{
	/// <summary>
	/// TLS NewSessionTicket handshake message.
	/// </summary>
	internal class NewSessionTicket :
			HandshakeMessageBase,
			// default extension container
			IHandshakeMessageExtensionContainer
	{
		public const string TypeName = "NewSessionTicket";

		private readonly uint ticketLifeTime;
		private readonly uint ticketAgeAdd;

		[ReadOnlyField] private ArrayView<byte> ticketNonce;
		[ReadOnlyField] private ArrayView<byte> ticket;

		[ReadOnlyField] private ArrayView<TlsExtensionMessage> extensions;
		private IHandshakeMessageExtensionContainer handshakeMessageExtensionContainer;

		/// <summary>
		/// Initializes a new instance of <see cref="NewSessionTicket"/>.
		/// </summary>
		/// <param name="header">the full header, if serializing ticket back from encrypted buffer, otherwise null</param>
		/// <param name="ticketLifeTime"><see cref="TicketLifeTime"/></param>
		/// <param name="ticketAgeAdd"><see cref="TicketAgeAdd"/></param>
		/// <param name="ticketNonce"><see cref="TicketNonce"/></param>
		/// <param name="ticket"><see cref="Ticket"/></param>
		/// <param name="extensions"><see cref="Extensions"/></param>
		public NewSessionTicket(HandshakeMessageHeader header,
			uint ticketLifeTime, uint ticketAgeAdd, ArrayView<byte> ticketNonce, ArrayView<byte> ticket, ArrayView<TlsExtensionMessage> extensions
		) : base(header) {
			// A null header means the message is assembled locally; otherwise the header type must
			// be NewSessionTicket.
			if (header != null && header.MessageType != TlsHandshakeMessageType.NewSessionTicket) throw new ArgumentException("header");
			// The ticket must be non-empty; the nonce and extensions may be empty.
			if (ticket.IsEmpty) throw new ArgumentException("ticket");

			this.ticketLifeTime = ticketLifeTime;
			this.ticketAgeAdd = ticketAgeAdd;
			this.ticketNonce = ticketNonce;
			this.ticket = ticket;
			this.extensions = extensions;

			// The container is built once from the extensions given here.
			this.handshakeMessageExtensionContainer = ExtensionContainerFactory.Create(this.extensions);
		}

		/// <param name="ticketLifeTime"><see cref="TicketLifeTime"/></param>
		/// <param name="ticketAgeAdd"><see cref="TicketAgeAdd"/></param>
		/// <param name="ticketNonce"><see cref="TicketNonce"/></param>
		/// <param name="ticket"><see cref="Ticket"/></param>
		/// <param name="extensions"><see cref="Extensions"/></param>
		public NewSessionTicket(
			uint ticketLifeTime, uint ticketAgeAdd, ArrayView<byte> ticketNonce, ArrayView<byte> ticket, ArrayView<TlsExtensionMessage> extensions
		) : this(null, ticketLifeTime, ticketAgeAdd, ticketNonce, ticket, extensions) { }

		/// <summary>
		/// Creates a <see cref="NewSessionTicket"/> message without any (empty) extentions from <paramref name="newSessionTicket"/>.
		/// </summary>
		/// <param name="newSessionTicket">source for this message's members</param>
		public NewSessionTicket(ServerNewSessionTicket newSessionTicket) : this(newSessionTicket.TicketLifetime, newSessionTicket.TicketAgeAdd, newSessionTicket.TicketNonce, newSessionTicket.Ticket, ArrayView<TlsExtensionMessage>.Empty) { }



		/// <summary>
		/// Gets the ticket lifetime.
		/// </summary>
		public uint TicketLifeTime {
			get {
				CheckPatched();
				return ticketLifeTime;
			}
		}

		/// <summary>
		/// Gets the value added to the ticket age.
		/// </summary>
		public uint TicketAgeAdd {
			get {
				CheckPatched();
				return ticketAgeAdd;
			}
		}

		/// <summary>
		/// Gets the ticket nonce.
		/// </summary>
		public ArrayView<byte> TicketNonce {
			get {
				CheckPatched();
				return ticketNonce;
			}
		}

		/// <summary>
		/// Gets the ticket.
		/// </summary>
		public ArrayView<byte> Ticket {
			get {
				CheckPatched();
				return ticket;
			}
		}

		/// <summary>
		/// Creates a <see cref="ServerNewSessionTicket"/> with same values for <see cref="ServerNewSessionTicket.TicketLifetime"/>, <see cref="ServerNewSessionTicket.TicketAgeAdd"/>, <see cref="ServerNewSessionTicket.TicketNonce"/> and <see cref="ServerNewSessionTicket.Ticket"/> as this message.
		/// </summary>
		/// <returns>new <see cref="ServerNewSessionTicket"/> instance data.</returns>
		public ServerNewSessionTicket ToServerNewSessionTicket() {
			CheckPatched();

			// Extensions are not carried into the result, so converting back gives a message with
			// no extensions.
			return new ServerNewSessionTicket(
				TicketLifeTime, TicketAgeAdd, TicketNonce, Ticket
			);
		}

		public override string GetTypeName() { CheckPatched(); return TypeName; }

		/// <summary>
		/// Gets the extensions.
		/// </summary>
		public ArrayView<TlsExtensionMessage> Extensions {
			get {
				CheckPatched();
				return extensions;
			}
		}

		#region Implementation of IHandshakeMessageExtensionContainer

		public IEnumerable<TlsExtensionMessage> GetExtensionsByType(TlsExtensionType tlsExtensionType) {
			CheckPatched();
			return handshakeMessageExtensionContainer.GetExtensionsByType(tlsExtensionType);
		}

		public int GetExtensionsLength() {
			CheckPatched();
			return handshakeMessageExtensionContainer.GetExtensionsLength();
		}

		public bool ContainsExtension(TlsExtensionType tlsExtensionType) {
			CheckPatched();
			return handshakeMessageExtensionContainer.ContainsExtension(tlsExtensionType);
		}
		#endregion


		#region Overrides

		public override string ToString() {
			CheckPatched();

			return MessageFormatter.Format(this, new Composer()).ToString();
		}

		protected override int GetBodyLengthDataPart() {
			// The lifetime and age-add fields are fixed 4-byte values; the nonce has a 1-byte
			// length prefix.
			var length = 9; // 4 bytes of ticketLifeTime, 4 bytes of ticketAgeAdd and 1 byte of ticketNonce's length prefix
			length += TicketNonce.Length;
			// The ticket has a 2-byte length prefix; with an 8-byte nonce, a 100-byte ticket and
			// no extensions the body is 9 + 8 + 2 + 100 + 2 = 121.
			length += 2; // (2-byte length of ticket) + ticket
			length += Ticket.Length;
			length += 2; // 2-byte length of extensions) + extensions
			length += GetExtensionsLength();
			return length;
		}

		protected override TlsHandshakeMessageType GetHandshakeMessageType() { return TlsHandshakeMessageType.NewSessionTicket; }

		protected override ProcessingResult<SuccessfulHandshakeTransitionBase> ProcessBy(StateMachineBase stateMachine) { return stateMachine.Process(this); }
		#endregion
	}
}
