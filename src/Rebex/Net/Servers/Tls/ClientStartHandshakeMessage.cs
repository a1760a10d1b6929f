using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Utils;


namespace Rebex.Net.Servers.Tls
{
	/// <summary>
	/// Represents a pseudo-message carrying client's handshake settings and collected server extensions.
	/// </summary>
	internal class ClientStartHandshakeMessage : HandshakeMessageBase {
		private readonly HandshakeSettings handshakeSettings;
		[ReadOnlyField] private ArrayView<ushort> cipherSuites;

		private ServerExtensionCollection serverExtensions;

		/// <summary>
		/// Cipher suites are copied from the settings once, at construction.
		/// </summary>
		public ClientStartHandshakeMessage(HandshakeSettings handshakeSettings) {
			if (handshakeSettings == null) throw new ArgumentNullException("handshakeSettings");
			this.handshakeSettings = handshakeSettings;

			this.cipherSuites = HandshakeSettings.CipherSuites;
			// The collection starts empty and is filled by AddExtension while the handshake is
			// built.
			this.serverExtensions = new ServerExtensionCollection();
		}

		public HandshakeSettings HandshakeSettings {
			get {
				CheckPatched();
				return handshakeSettings;
			}
		}

		/// <summary>
		/// Gets the cipher suites taken from <see cref="HandshakeSettings" />.
		/// </summary>
		public ArrayView<ushort> CipherSuites {
			get {
				CheckPatched();
				return cipherSuites;
			}
		}

		public override bool IsPseudoMessage { get { CheckPatched(); return true; } }

		public IEnumerable<ServerExtension> ServerExtensions {
			get {
				CheckPatched();
				return serverExtensions.Items;
			}
		}

		public void AddExtension(ServerExtension serverExtension) {
			CheckPatched();
			serverExtensions.Add(serverExtension);
		}

		/// <summary>
		/// This defers to the collection to find exactly one extension of the given type.
		/// </summary>
		public ServerExtension FindExtensionExactlyOnce(ServerExtensionType type) {
			CheckPatched();
			return serverExtensions.FindExactlyOnce(type);
		}

		public bool ContainsExtension(ServerExtensionType type) {
			CheckPatched();
			return serverExtensions.Contains(type);
		}

		public void Clear() {
			CheckPatched();
			serverExtensions.Clear();
		}

		public override string GetTypeName() {
			CheckPatched();
			return "ClientStartHandshake";
		}

		protected override ProcessingResult<SuccessfulHandshakeTransitionBase> ProcessBy(StateMachineBase stateMachine) { return stateMachine.Process(this); }

		protected override int GetBodyLengthDataPart() {
			return 0;
		}

		protected override TlsHandshakeMessageType GetHandshakeMessageType() { return TlsHandshakeMessageType.ClientStartHandshake; }

		/// <summary>
		/// On entry the collected server extensions are cleared, so each entry starts from an empty
		/// collection.
		/// </summary>
		protected override void CheckPatched(bool entry) {
			if (entry) Clear();
		}
	}
}
