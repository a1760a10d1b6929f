using System;
using System.Collections.Generic;
using System.Linq;
using Rebex;
using Rebex.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Net.Servers.Tls
{
	/// <summary>
	/// TLS ClientHello handshake message.
	/// </summary>
	internal class ClientHello :
			HandshakeMessageBase,
			// use <see cref="extensionContainer"/> functionality
			IHandshakeMessageExtensionContainer
	{
		public const string TypeName = "ClientHello";
		private const string animalWithoutNamesMessage = "ClientHello is not truncated message.";
		private const string noLegacyVersion = "Syntetic ClientHello does not have truncated (-PresharedKey.Binders) version.";

		[ReadOnlyField] private ArrayView<TlsExtensionMessage> extensions;

		#region fields from HandshakeMessageHeader

		[ReadOnlyField] private ArrayView<byte> random;
		[ReadOnlyField] private ArrayView<byte> sessionId;
		[ReadOnlyField] private ArrayView<ushort> cipherSuites;
		[ReadOnlyField] private SslVersion legacyVersion;
		[ReadOnlyField] private ArrayView<byte> legacyCompressionMethods;

		private ArrayView<byte> scepticalHash;
		private ArrayView<byte> truncatedMessagePart;

		private Maybe<PresharedKeyExtension> truncatedPresharedKeyExtension;

		#endregion

		private IHandshakeMessageExtensionContainer extensionContainer; // helper object providing access to some extensions

		/// <param name="header">can be null, full header to be used when constructing ClientHello from a message buffer incl. header.</param>
		/// <param name="legacyVersion"><see cref="LegacyVersion"/></param>
		/// <param name="random"><see cref="RandomBytes"/></param>
		/// <param name="legacySessionId"><see cref="LegacySessionId"/></param>
		/// <param name="cipherSuite"><see cref="CipherSuites"/></param>
		/// <param name="legacyCompressionMethods"><see cref="LegacyCompressionMethods"/></param>
		/// <param name="extensions">the actuall extensions used</param>
		public ClientHello(HandshakeMessageHeader header,
			SslVersion legacyVersion, ArrayView<byte> random, ArrayView<byte> legacySessionId,
			ArrayView<ushort> cipherSuite, ArrayView<byte> legacyCompressionMethods, ArrayView<TlsExtensionMessage> extensions
		) : this(
			header, legacyVersion, random, legacySessionId,
			cipherSuite, legacyCompressionMethods, extensions, Maybe<PresharedKeyExtension>.None
		) { }

		/// <param name="header">can be null, full header to be used when constructing ClientHello from a message buffer incl. header.</param>
		/// <param name="legacyVersion"><see cref="LegacyVersion"/></param>
		/// <param name="random"><see cref="RandomBytes"/></param>
		/// <param name="legacySessionId"><see cref="LegacySessionId"/></param>
		/// <param name="cipherSuite"><see cref="CipherSuites"/></param>
		/// <param name="legacyCompressionMethods"><see cref="LegacyCompressionMethods"/></param>
		/// <param name="extensions">the actuall extensions used</param>
		/// <param name="truncatedPresharedKeyExtension"><see cref="TruncatedPresharedKeyExtension"/></param>
		public ClientHello(HandshakeMessageHeader header,
			SslVersion legacyVersion, ArrayView<byte> random, ArrayView<byte> legacySessionId,
			ArrayView<ushort> cipherSuite, ArrayView<byte> legacyCompressionMethods, ArrayView<TlsExtensionMessage> extensions,
			Maybe<PresharedKeyExtension> truncatedPresharedKeyExtension
		) : base(header) {
			// A null header means the message is assembled locally; otherwise the header type must
			// be ClientHello.
			if (header != null && header.MessageType != TlsHandshakeMessageType.ClientHello) throw new ArgumentException("header");
			// Random and cipher suites must be non-empty; the session id, compression methods and
			// extensions may be empty.
			if (random.IsEmpty) throw new ArgumentException("random");
			if (cipherSuite.IsEmpty) throw new ArgumentException("cipherSuite");

			this.random = random;
			this.legacyVersion = legacyVersion;
			this.sessionId = legacySessionId;
			this.cipherSuites = cipherSuite;
			this.legacyCompressionMethods = legacyCompressionMethods;
			this.extensions = extensions;
			// A null Maybe is normalised to None, so the field is never null.
			this.truncatedPresharedKeyExtension = truncatedPresharedKeyExtension ?? Maybe<PresharedKeyExtension>.None;
			// An empty hash means the message is not truncated; see IsTruncatedVersion.
			this.scepticalHash = ArrayView<byte>.Empty;
			this.truncatedMessagePart = ArrayView<byte>.Empty;

			// The container is built from the current extensions and must be rebuilt whenever they
			// change.
			this.extensionContainer = ExtensionContainerFactory.Create(this.extensions);
		}

		/// <param name="legacyVersion"><see cref="LegacyVersion"/></param>
		/// <param name="random"><see cref="RandomBytes"/></param>
		/// <param name="legacySessionId"><see cref="LegacySessionId"/></param>
		/// <param name="cipherSuite"><see cref="CipherSuites"/></param>
		/// <param name="legacyCompressionMethods"><see cref="LegacyCompressionMethods"/></param>
		/// <param name="extensions">the actuall extensions used</param>
		public ClientHello(SslVersion legacyVersion, ArrayView<byte> random, ArrayView<byte> legacySessionId,
			ArrayView<ushort> cipherSuite, ArrayView<byte> legacyCompressionMethods, ArrayView<TlsExtensionMessage> extensions
		) : this(null, legacyVersion, random, legacySessionId, cipherSuite, legacyCompressionMethods, extensions, Maybe<PresharedKeyExtension>.None) { }

		/// <param name="legacyVersion"><see cref="LegacyVersion"/></param>
		/// <param name="random"><see cref="RandomBytes"/></param>
		/// <param name="legacySessionId"><see cref="LegacySessionId"/></param>
		/// <param name="cipherSuite"><see cref="CipherSuites"/></param>
		/// <param name="legacyCompressionMethods"><see cref="LegacyCompressionMethods"/></param>
		/// <param name="extensions">the actuall extensions used</param>
		/// <param name="truncatedPresharedKeyExtension"><see cref="TruncatedPresharedKeyExtension"/></param>
		public ClientHello(SslVersion legacyVersion, ArrayView<byte> random, ArrayView<byte> legacySessionId,
			ArrayView<ushort> cipherSuite, ArrayView<byte> legacyCompressionMethods, ArrayView<TlsExtensionMessage> extensions,
			Maybe<PresharedKeyExtension> truncatedPresharedKeyExtension
		) : this(null, legacyVersion, random, legacySessionId, cipherSuite, legacyCompressionMethods, extensions, truncatedPresharedKeyExtension) { }


		/// <summary>
		/// Gets the legacy protocol version.
		/// </summary>
		public SslVersion LegacyVersion {
			get {
				CheckPatched();
				return legacyVersion;
			}
		}

		/// <summary>
		/// Gets the random bytes.
		/// </summary>
		public ArrayView<byte> RandomBytes {
			get {
				CheckPatched();
				return random;
			}
		}

		/// <summary>
		/// Gets the legacy session id.
		/// </summary>
		public ArrayView<byte> LegacySessionId {
			get {
				CheckPatched();
				return sessionId;
			}
		}

		/// <summary>
		/// Gets the cipher suites.
		/// </summary>
		public ArrayView<ushort> CipherSuites {
			get {
				CheckPatched();
				return cipherSuites;
			}
		}

		/// <summary>
		/// Gets compression methods valid for TLS 1.2
		/// </summary>
		public ArrayView<byte> LegacyCompressionMethods {
			get {
				CheckPatched();
				return legacyCompressionMethods;
			}
		}

		/// <summary>
		/// Gets the extensions
		/// </summary>
		public ArrayView<TlsExtensionMessage> Extensions {
			get {
				CheckPatched();
				return extensions;
			}
		}


		#region implementation of IHandshakeMessageExtensionContainer

		public IEnumerable<TlsExtensionMessage> GetExtensionsByType(TlsExtensionType tlsExtensionType) {
			CheckPatched();
			return extensionContainer.GetExtensionsByType(tlsExtensionType);
		}

		public int GetExtensionsLength() {
			CheckPatched();
			return extensionContainer.GetExtensionsLength();
		}

		public bool ContainsExtension(TlsExtensionType tlsExtensionType) {
			CheckPatched();
			return extensionContainer.ContainsExtension(tlsExtensionType);
		}
		#endregion

		#region Truncation related

		/// <summary>
		/// True if this ClientHello has been replaced by its message hash.
		/// </summary>
		public bool IsTruncatedVersion { get { return !this.scepticalHash.IsEmpty; } }

		/// <summary>
		/// Once truncated, the serialized form is the message_hash record instead of the original
		/// bytes.
		/// </summary>
		public override ArrayView<byte> constantMemory { get { CheckPatched(); return IsTruncatedVersion ? this.scepticalHash : base.constantMemory; } }

		/// <summary>
		/// Gets or sets the part of the message preceding the PreSharedKey binders.
		/// </summary>
		public ArrayView<byte> TruncatedMessagePart {
			get {
				CheckPatched();

				// A message that was replaced by its hash no longer has the bytes needed to cut
				// off the binders.
				if (IsTruncatedVersion) throw new InvalidOperationException(noLegacyVersion);

				// When a truncated PreSharedKey extension is held, the stored prefix is returned
				// as set by the caller.
				if (PresentsPresharedKeyExtension) return truncatedMessagePart;
				// Otherwise PreSharedKey must be the last extension, because the binders are cut
				// from the end of the message.
				if (!HasPresharedKeyExtensionPosittionedCorrectly) throw new InvalidOperationException(noLegacyVersion);

				// The binders length is measured from the last extension and removed from the tail
				// of the bytes, leaving everything before the binders.
				var presharedKeyPostfixSize = extensions[extensions.Length - 1].As<PresharedKeyExtension>().GetBindersLength();

				return constantMemory.Slice(0, constantMemory.Length - presharedKeyPostfixSize);

			}
			set {
				CheckPatched();

				// Only a message holding a truncated PreSharedKey extension may be given an
				// explicit prefix.
				if (!PresentsPresharedKeyExtension) throw new InvalidOperationException(animalWithoutNamesMessage);
				truncatedMessagePart = value;
			}
		}

		/// <summary>
		/// True if a truncated <see cref="PresharedKeyExtension"/> is held in <see cref="TruncatedPresharedKeyExtension"/>.
		/// </summary>
		public bool PresentsPresharedKeyExtension { get { CheckPatched(); return this.truncatedPresharedKeyExtension.HasValue; } }

		/// <summary>
		/// Gets <see cref="PresharedKeyExtension"/> having 'Binder' values truncated or None if this ClientHello has no such extension.
		/// </summary>
		public Maybe<PresharedKeyExtension> TruncatedPresharedKeyExtension {
			get {
				CheckPatched();
				return this.truncatedPresharedKeyExtension;
			}
		}

		/// <summary>
		/// True if no truncated <see cref="PresharedKeyExtension"/> is held and the last extension is PreSharedKey.
		/// </summary>
		public bool HasPresharedKeyExtensionPosittionedCorrectly {
			get {
				CheckPatched();
				// This reads the last extension, so an empty extension list makes it fail.
				return !this.PresentsPresharedKeyExtension && extensions[extensions.Length - 1].ExtensionType == TlsExtensionType.PreSharedKey;
			}
		}

		/// <summary>
		/// Replaces the data of this <see cref="ClientHello"/> by a message_hash message containing the hash of this message computed by the given <see cref="HashingAlgorithm"/>.
		/// Note that this ClientHello becomes marked as <see cref="IsTruncatedVersion"/> afterwards.
		/// </summary>
		/// <param name="hashingAlgorithm">hash algorithm to be used for hash calulation.</param>
		/// <returns>the reference to this instance.</returns>
		/// <exception cref="ArgumentNullException">thrown if <paramref name="hashingAlgorithm"/> is <see langword="null"/>.</exception>
		public virtual ClientHello CreateTruncatedVersion(HashingAlgorithm hashingAlgorithm) {
			CheckPatched();

			if (hashingAlgorithm == null) throw new ArgumentNullException("hashingAlgorithm");

			var buffer = new MemoryBuffer();
			// Type 254 is the message_hash handshake type; the record is type, a 3-byte length,
			// then the hash.
			buffer.WriteByte(254); // message_hash
			// For a 32-byte hash the record is 1 + 3 + 32 = 36 bytes.
			var hashSize = HashingAlgorithm.GetHashSize(hashingAlgorithm.Algorithm).Value;
			MemoryBufferExtensions.WriteUInt24(buffer, (UInt24)hashSize);
			// The hash is taken over the full message bytes before the replacement, so this must
			// run before the message is truncated.
			var hash = hashingAlgorithm.ComputeHash(MessageBytes.ToArray());
			MemoryBufferExtensions.WriteBytes(buffer, (ArrayView<byte>)hash);
			// Setting this field switches IsTruncatedVersion to true and changes constantMemory
			// from this point on.
			this.scepticalHash = (ArrayView<byte>)buffer.ToArray();

			return this;
		}

		/// <summary>
		/// Puts <paramref name="fullPresharedKeyExtension"/> as the last <see cref="TlsExtensionMessage"/> of <see cref="Extensions"/> and sets <see cref="TruncatedPresharedKeyExtension" /> to None.
		/// </summary>
		/// <param name="fullPresharedKeyExtension">new value to be last in <see cref="Extensions"/>; it must not be truncated.</param>
		/// <returns>the reference to this instance.</returns>
		/// <exception cref="InvalidOperationException">thrown if there is no <see cref="TruncatedPresharedKeyExtension"/> to be replaced.</exception>
		/// <exception cref="ArgumentException">thrown if <paramref name="fullPresharedKeyExtension"/> is truncated.</exception>
		public virtual ClientHello ReplaceTruncatedPresharedKeyExtension(PresharedKeyExtension fullPresharedKeyExtension) {
			CheckPatched();

			if (!PresentsPresharedKeyExtension) throw new InvalidOperationException(animalWithoutNamesMessage);
			// The replacement must carry full binders; a truncated one would leave the message
			// incomplete.
			if (fullPresharedKeyExtension.IsTruncated) throw new ArgumentException("fullPresharedKeyExtension");

			// This overwrites the last slot in place, which assumes the PreSharedKey extension is
			// last.
			extensions[extensions.Length - 1] = (TlsExtensionMessage)fullPresharedKeyExtension;
			// The container is rebuilt so that lookups see the new extension.
			extensionContainer = ExtensionContainerFactory.Create(extensions);
			// After this, PresentsPresharedKeyExtension is false and the bytes are cut from the
			// end of the message instead.
			this.truncatedPresharedKeyExtension = Maybe<PresharedKeyExtension>.None;
			return this;
		}


		public override string GetTypeName() {
			CheckPatched();
			return TypeName;
		}

		public override string ToString() {
			CheckPatched();

			return MessageFormatter.Format(this, new Composer()).ToString();
		}
		#endregion


		#region Overrides
		/// <summary>
		/// Gets the negotiable version from <see cref="ClientHello"/> 
		/// </summary>
		public override Maybe<SslVersion> TryGetNegotiableVersion() {
			var supportedVersionExtensions = GetExtensionsByType(TlsExtensionType.SupportedVersions);

			var count = supportedVersionExtensions.Count();

			// if more SupportedVersions extensions are present, corrupted message
			if (count > 1) return Maybe<SslVersion>.None;

			// if the SupportedVersions is not present, the legacy version is negotiable version
			if (count == 0) return (Maybe<SslVersion>)(legacyVersion == SslVersion.Tls13 ? SslVersion.Tls12 : legacyVersion);

			var supportedVersionsMessage = supportedVersionExtensions.Single().As<SupportedVersionsMessage>();
			if (!supportedVersionsMessage.IsClientExtension || !supportedVersionsMessage.HasVersions) return Maybe<SslVersion>.None;

			var supportedVersions = supportedVersionsMessage.Versions;
			// If the list offers TLS 1.3 the result is None, so TLS 1.3 is not handled on this
			// path.
			if (supportedVersions.Any(v => v == SslVersion.Tls13)) return Maybe<SslVersion>.None;

			return (Maybe<SslVersion>)supportedVersionsMessage.Versions.Max();
		}
		protected override int GetBodyLengthDataPart() {
			// The 35 bytes are a 2-byte version, 32 random bytes and a 1-byte session id length.
			var length = 35; // version, random and session id length
			length += LegacySessionId.Length;
			// Cipher suites take a 2-byte length prefix and 2 bytes per suite; 3 suites take 8
			// bytes.
			length += 2 + CipherSuites.Length * 2;
			length += 1 + LegacyCompressionMethods.Length;
			length += 2 + GetExtensionsLength();
			return length;
		}

		protected override TlsHandshakeMessageType GetHandshakeMessageType() { return TlsHandshakeMessageType.ClientHello; }

		protected override ProcessingResult<SuccessfulHandshakeTransitionBase> ProcessBy(StateMachineBase stateMachine) { return stateMachine.Process(this); }
		#endregion
	}
}
