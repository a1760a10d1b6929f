using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Security.Cryptography;
using Rebex.Utils;

namespace draralor
{
	/// <summary>
	/// TLS ClientHello handshake message.
	/// </summary>
	internal class usjzs :
			sbnsj,
			// use <see cref="extensionContainer"/> functionality
			dnbcv
	{
		public const string TypeName = "ClientHello";
		private const string animalWithoutNamesMessage = "ClientHello is not truncated message.";
		private const string noLegacyVersion = "Syntetic ClientHello does not have truncated (-PresharedKey.Binders) version.";

		[ReadOnlyField] private dzieq<vdxbb> extensions;

		#region fields from eadmj

		[ReadOnlyField] private dzieq<byte> random;
		[ReadOnlyField] private dzieq<byte> sessionId;
		[ReadOnlyField] private dzieq<ushort> cipherSuites;
		[ReadOnlyField] private fwocq legacyVersion;
		[ReadOnlyField] private dzieq<byte> legacyCompressionMethods;

		private dzieq<byte> scepticalHash;
		private dzieq<byte> truncatedMessagePart;

		private deqwe<ciipq> truncatedPresharedKeyExtension;

		#endregion

		private dnbcv extensionContainer; // helper object providing access to some extensions

		/// <param name="header">can be null, full header to be used when constructing ClientHello from a message buffer incl. header.</param>
		/// <param name="legacyVersion"><see cref="LegacyVersion"/></param>
		/// <param name="random"><see cref="RandomBytes"/></param>
		/// <param name="legacySessionId"><see cref="LegacySessionId"/></param>
		/// <param name="cipherSuite"><see cref="CipherSuites"/></param>
		/// <param name="legacyCompressionMethods"><see cref="LegacyCompressionMethods"/></param>
		/// <param name="extensions">the actuall extensions used</param>
		public usjzs(eadmj header,
			fwocq legacyVersion, dzieq<byte> random, dzieq<byte> legacySessionId,
			dzieq<ushort> cipherSuite, dzieq<byte> legacyCompressionMethods, dzieq<vdxbb> extensions
		) : this(
			header, legacyVersion, random, legacySessionId,
			cipherSuite, legacyCompressionMethods, extensions, deqwe<ciipq>.pmvke
		) { }

		/// <param name="header">can be null, full header to be used when constructing ClientHello from a message buffer incl. header.</param>
		/// <param name="legacyVersion"><see cref="LegacyVersion"/></param>
		/// <param name="random"><see cref="RandomBytes"/></param>
		/// <param name="legacySessionId"><see cref="LegacySessionId"/></param>
		/// <param name="cipherSuite"><see cref="CipherSuites"/></param>
		/// <param name="legacyCompressionMethods"><see cref="LegacyCompressionMethods"/></param>
		/// <param name="extensions">the actuall extensions used</param>
		/// <param name="truncatedPresharedKeyExtension"><see cref="kdodx"/></param>
		public usjzs(eadmj header,
			fwocq legacyVersion, dzieq<byte> random, dzieq<byte> legacySessionId,
			dzieq<ushort> cipherSuite, dzieq<byte> legacyCompressionMethods, dzieq<vdxbb> extensions,
			deqwe<ciipq> truncatedPresharedKeyExtension
		) : base(header) {
			// A null header means the message is assembled locally; otherwise the header type must
			// be ClientHello.
			if (header != null && header.oaakm != wiesh.ClientHello) throw new ArgumentException("header");
			// Random and cipher suites must be non-empty; the session id, compression methods and
			// extensions may be empty.
			if (random.hgfpu) throw new ArgumentException("random");
			if (cipherSuite.hgfpu) throw new ArgumentException("cipherSuite");

			this.random = random;
			this.legacyVersion = legacyVersion;
			this.sessionId = legacySessionId;
			this.cipherSuites = cipherSuite;
			this.legacyCompressionMethods = legacyCompressionMethods;
			this.extensions = extensions;
			// A null Maybe is normalised to None, so the field is never null.
			this.truncatedPresharedKeyExtension = truncatedPresharedKeyExtension ?? deqwe<ciipq>.pmvke;
			// An empty hash means the message is not truncated; see IsTruncatedVersion.
			this.scepticalHash = dzieq<byte>.pklaw;
			this.truncatedMessagePart = dzieq<byte>.pklaw;

			// The container is built from the current extensions and must be rebuilt whenever they
			// change.
			this.extensionContainer = ywdow.mwuzf(this.extensions);
		}

		/// <param name="legacyVersion"><see cref="LegacyVersion"/></param>
		/// <param name="random"><see cref="RandomBytes"/></param>
		/// <param name="legacySessionId"><see cref="LegacySessionId"/></param>
		/// <param name="cipherSuite"><see cref="CipherSuites"/></param>
		/// <param name="legacyCompressionMethods"><see cref="LegacyCompressionMethods"/></param>
		/// <param name="extensions">the actuall extensions used</param>
		public usjzs(fwocq legacyVersion, dzieq<byte> random, dzieq<byte> legacySessionId,
			dzieq<ushort> cipherSuite, dzieq<byte> legacyCompressionMethods, dzieq<vdxbb> extensions
		) : this(null, legacyVersion, random, legacySessionId, cipherSuite, legacyCompressionMethods, extensions, deqwe<ciipq>.pmvke) { }

		/// <param name="legacyVersion"><see cref="LegacyVersion"/></param>
		/// <param name="random"><see cref="RandomBytes"/></param>
		/// <param name="legacySessionId"><see cref="LegacySessionId"/></param>
		/// <param name="cipherSuite"><see cref="CipherSuites"/></param>
		/// <param name="legacyCompressionMethods"><see cref="LegacyCompressionMethods"/></param>
		/// <param name="extensions">the actuall extensions used</param>
		/// <param name="truncatedPresharedKeyExtension"><see cref="kdodx"/></param>
		public usjzs(fwocq legacyVersion, dzieq<byte> random, dzieq<byte> legacySessionId,
			dzieq<ushort> cipherSuite, dzieq<byte> legacyCompressionMethods, dzieq<vdxbb> extensions,
			deqwe<ciipq> truncatedPresharedKeyExtension
		) : this(null, legacyVersion, random, legacySessionId, cipherSuite, legacyCompressionMethods, extensions, truncatedPresharedKeyExtension) { }


		/// <summary>
		/// Gets the legacy protocol version.
		/// </summary>
		public fwocq uyerw {
			get {
				oxrlt();
				return legacyVersion;
			}
		}

		/// <summary>
		/// Gets the random bytes.
		/// </summary>
		public dzieq<byte> buxes {
			get {
				oxrlt();
				return random;
			}
		}

		/// <summary>
		/// Gets the legacy session id.
		/// </summary>
		public dzieq<byte> qhexq {
			get {
				oxrlt();
				return sessionId;
			}
		}

		/// <summary>
		/// Gets the cipher suites.
		/// </summary>
		public dzieq<ushort> ftaqt {
			get {
				oxrlt();
				return cipherSuites;
			}
		}

		/// <summary>
		/// Gets compression methods valid for TLS 1.2
		/// </summary>
		public dzieq<byte> jgplv {
			get {
				oxrlt();
				return legacyCompressionMethods;
			}
		}

		/// <summary>
		/// Gets the extensions
		/// </summary>
		public dzieq<vdxbb> pypko {
			get {
				oxrlt();
				return extensions;
			}
		}


		#region implementation of dnbcv

		public IEnumerable<vdxbb> rixbd(hvxvq tlsExtensionType) {
			oxrlt();
			return extensionContainer.rixbd(tlsExtensionType);
		}

		public int pzont() {
			oxrlt();
			return extensionContainer.pzont();
		}

		public bool lhcvv(hvxvq tlsExtensionType) {
			oxrlt();
			return extensionContainer.lhcvv(tlsExtensionType);
		}
		#endregion

		#region Truncation related

		/// <summary>
		/// True if this ClientHello has been replaced by its message hash.
		/// </summary>
		public bool IsTruncatedVersion { get { return !this.scepticalHash.hgfpu; } }

		/// <summary>
		/// Once truncated, the serialized form is the message_hash record instead of the original
		/// bytes.
		/// </summary>
		public override dzieq<byte> mczsf { get { oxrlt(); return IsTruncatedVersion ? this.scepticalHash : base.mczsf; } }

		/// <summary>
		/// Gets or sets the part of the message preceding the PreSharedKey binders.
		/// </summary>
		public dzieq<byte> sfuvy {
			get {
				oxrlt();

				// A message that was replaced by its hash no longer has the bytes needed to cut
				// off the binders.
				if (IsTruncatedVersion) throw new InvalidOperationException(noLegacyVersion);

				// When a truncated PreSharedKey extension is held, the stored prefix is returned
				// as set by the caller.
				if (racqb) return truncatedMessagePart;
				// Otherwise PreSharedKey must be the last extension, because the binders are cut
				// from the end of the message.
				if (!ikjiy) throw new InvalidOperationException(noLegacyVersion);

				// The binders length is measured from the last extension and removed from the tail
				// of the bytes, leaving everything before the binders.
				var presharedKeyPostfixSize = extensions[extensions.pgxxk - 1].jyfjm<ciipq>().kkkcl();

				return mczsf.vwwze(0, mczsf.pgxxk - presharedKeyPostfixSize);

			}
			set {
				oxrlt();

				// Only a message holding a truncated PreSharedKey extension may be given an
				// explicit prefix.
				if (!racqb) throw new InvalidOperationException(animalWithoutNamesMessage);
				truncatedMessagePart = value;
			}
		}

		/// <summary>
		/// True if a truncated <see cref="ciipq"/> is held in <see cref="kdodx"/>.
		/// </summary>
		public bool racqb { get { oxrlt(); return this.truncatedPresharedKeyExtension.xtkrj; } }

		/// <summary>
		/// Gets <see cref="ciipq"/> having 'Binder' values truncated or None if this ClientHello has no such extension.
		/// </summary>
		public deqwe<ciipq> kdodx {
			get {
				oxrlt();
				return this.truncatedPresharedKeyExtension;
			}
		}

		/// <summary>
		/// True if no truncated <see cref="ciipq"/> is held and the last extension is PreSharedKey.
		/// </summary>
		public bool ikjiy {
			get {
				oxrlt();
				// This reads the last extension, so an empty extension list makes it fail.
				return !this.racqb && extensions[extensions.pgxxk - 1].fhyzd == hvxvq.cnyjs;
			}
		}

		/// <summary>
		/// Replaces the data of this <see cref="ClientHello"/> by a message_hash message containing the hash of this message computed by the given <see cref="HashingAlgorithm"/>.
		/// Note that this ClientHello becomes marked as <see cref="IsTruncatedVersion"/> afterwards.
		/// </summary>
		/// <param name="hashingAlgorithm">hash algorithm to be used for hash calulation.</param>
		/// <returns>the reference to this instance.</returns>
		/// <exception cref="ArgumentNullException">thrown if <paramref name="hashingAlgorithm"/> is <see langword="null"/>.</exception>
		public virtual usjzs kihnc(HashingAlgorithm hashingAlgorithm) {
			oxrlt();

			if (hashingAlgorithm == null) throw new ArgumentNullException("hashingAlgorithm");

			var buffer = new estfw();
			// Type 254 is the message_hash handshake type; the record is type, a 3-byte length,
			// then the hash.
			buffer.inwhm(254); // message_hash
			// For a 32-byte hash the record is 1 + 3 + 32 = 36 bytes.
			var hashSize = HashingAlgorithm.GetHashSize(hashingAlgorithm.Algorithm).Value;
			fmuzo.jdgcf(buffer, (plwlb)hashSize);
			// The hash is taken over the full message bytes before the replacement, so this must
			// run before the message is truncated.
			var hash = hashingAlgorithm.ComputeHash(naguw.dxivr());
			fmuzo.nuitk(buffer, (dzieq<byte>)hash);
			// Setting this field switches IsTruncatedVersion to true and changes mczsf
			// from this point on.
			this.scepticalHash = (dzieq<byte>)buffer.mtbyb();

			return this;
		}

		/// <summary>
		/// Puts <paramref name="fullPresharedKeyExtension"/> as the last <see cref="vdxbb"/> of <see cref="Extensions"/> and sets <see cref="kdodx" /> to None.
		/// </summary>
		/// <param name="fullPresharedKeyExtension">new value to be last in <see cref="Extensions"/>; it must not be truncated.</param>
		/// <returns>the reference to this instance.</returns>
		/// <exception cref="InvalidOperationException">thrown if there is no <see cref="kdodx"/> to be replaced.</exception>
		/// <exception cref="ArgumentException">thrown if <paramref name="fullPresharedKeyExtension"/> is truncated.</exception>
		public virtual usjzs oisvx(ciipq fullPresharedKeyExtension) {
			oxrlt();

			if (!racqb) throw new InvalidOperationException(animalWithoutNamesMessage);
			// The replacement must carry full binders; a truncated one would leave the message
			// incomplete.
			if (fullPresharedKeyExtension.IsTruncated) throw new ArgumentException("fullPresharedKeyExtension");

			// This overwrites the last slot in place, which assumes the PreSharedKey extension is
			// last.
			extensions[extensions.pgxxk - 1] = (vdxbb)fullPresharedKeyExtension;
			// The container is rebuilt so that lookups see the new extension.
			extensionContainer = ywdow.mwuzf(extensions);
			// After this, racqb is false and the bytes are cut from the
			// end of the message instead.
			this.truncatedPresharedKeyExtension = deqwe<ciipq>.pmvke;
			return this;
		}


		public override string tarnj() {
			oxrlt();
			return TypeName;
		}

		public override string ToString() {
			oxrlt();

			return tarnj();
		}
		#endregion


		#region Overrides
		/// <summary>
		/// Gets the negotiable version from <see cref="ClientHello"/> 
		/// </summary>
		public override deqwe<fwocq> dtema() {
			var supportedVersionExtensions = rixbd(hvxvq.qgalo);

			var count = supportedVersionExtensions.Count();

			// if more SupportedVersions extensions are present, corrupted message
			if (count > 1) return deqwe<fwocq>.pmvke;

			// if the SupportedVersions is not present, the legacy version is negotiable version
			if (count == 0) return (deqwe<fwocq>)(legacyVersion == fwocq.ynsxv ? fwocq.dhuti : legacyVersion);

			var supportedVersionsMessage = (pjvwk)supportedVersionExtensions.Single();
			if (!supportedVersionsMessage.qsgrp) return deqwe<fwocq>.pmvke;

			var supportedVersions = supportedVersionsMessage.vlfim;
			// If the list offers TLS 1.3 the result is None, so TLS 1.3 is not handled on this
			// path.
			if (supportedVersions.Any(v => v == fwocq.ynsxv)) return deqwe<fwocq>.pmvke;

			return (deqwe<fwocq>)supportedVersionsMessage.vlfim.Max();
		}
		protected override int gzqbl() {
			// The 35 bytes are a 2-byte version, 32 random bytes and a 1-byte session id length.
			var length = 35; // version, random and session id length
			length += qhexq.pgxxk;
			// Cipher suites take a 2-byte length prefix and 2 bytes per suite; 3 suites take 8
			// bytes.
			length += 2 + ftaqt.pgxxk * 2;
			length += 1 + jgplv.pgxxk;
			length += 2 + pzont();
			return length;
		}

		protected override wiesh pklfb() { return wiesh.ClientHello; }

		protected override mmylx<mptrx> dvywq(nntla connectionState) { return connectionState.jibbp(this); }
		#endregion
	}
}
