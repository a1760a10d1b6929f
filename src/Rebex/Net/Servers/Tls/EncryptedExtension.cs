using System;
using System.Collections.Generic;
using Rebex.Utils;

namespace Rebex.Net.Servers.Tls
{
	/// <summary>
	/// TLS EncryptedExtensions handshake message.
	/// </summary>
	internal class EncryptedExtension : HandshakeMessageBase, IHandshakeMessageExtensionContainer {
		public const string TypeName = "EncryptedExtensions";

		[ReadOnlyField] private ArrayView<TlsExtensionMessage> extensions;
		private IHandshakeMessageExtensionContainer handshakeMessageExtensionContainer;

		/// <summary>
		/// A null header means the message is assembled locally; otherwise the header type must be
		/// EncryptedExtensions.
		/// </summary>
		public EncryptedExtension(HandshakeMessageHeader header, ArrayView<TlsExtensionMessage> extensions) : base(header) {
			if (header != null && header.MessageType != TlsHandshakeMessageType.EncryptedExtensions) throw new ArgumentException("header");

			this.extensions = extensions;
			// The container is built once; the extension view is marked read-only, so it stays
			// consistent.
			handshakeMessageExtensionContainer = ExtensionContainerFactory.Create(this.extensions);
		}

		public EncryptedExtension(ArrayView<TlsExtensionMessage> extensions) : this(null, extensions) { }

		/// <summary>
		/// Gets the extensions encrypted in this <see cref="EncryptedExtension"/> message.
		/// </summary>
		public ArrayView<TlsExtensionMessage> Extensions {
			get {
				CheckPatched();
				return extensions;
			}
		}


		#region implements IHandshakeMessageExtensionContainer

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

		#region Ovverides

		public override string GetTypeName() { CheckPatched(); return TypeName; }

		public override string ToString() {
			CheckPatched();

			return MessageFormatter.Format(this, new Composer()).ToString();
		}

		protected override int GetBodyLengthDataPart() {
			var extensionContainerLength = GetExtensionsLength();
			// The 2 extra bytes are the length prefix of the extension list, so an empty list
			// still gives a body of 2.
			extensionContainerLength += 2; // + extensions length

			return extensionContainerLength;
		}

		protected override TlsHandshakeMessageType GetHandshakeMessageType() { return TlsHandshakeMessageType.EncryptedExtensions; }

		protected override ProcessingResult<SuccessfulHandshakeTransitionBase> ProcessBy(StateMachineBase stateMachine) { return stateMachine.Process(this); }
		#endregion
	}
}
