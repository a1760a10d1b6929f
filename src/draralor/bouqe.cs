/*
 * Builds and parses TLS handshake messages and converts the two-byte signature algorithm codes
 * they carry. On output, ktamf writes a 4-byte header: the type byte followed by a 24-bit
 * big-endian body length. On input, trnhh reads the type byte and passes the buffer to the
 * matching subclass constructor. pkuse and dusit translate between the wire pairs and
 * SignatureHashAlgorithm/KeyAlgorithm values. lxryc, ittik and ylqqa look for an acceptable pair
 * in a peer's length-prefixed algorithm list.
 */
namespace draralor {
	using Rebex;
	using Rebex.IO;
	using Rebex.Net;
	using Rebex.Security;
	using Rebex.Security.Certificates;
	using Rebex.Security.Cryptography;

	internal abstract class bouqe : xbmme {

		public override void ktamf(byte[] buffer, int offset) {
			// The length field leaves out the 4-byte header itself, so a message whose lctal is 4
			// (such as jhfrd) writes a body length of 0.
			int len = lctal - 4;

			buffer[offset] = (byte)messageType;
			// The length is split into three big-endian bytes; bits above the 24th are masked
			// away, not reported.
			buffer[offset + 1] = (byte)(len >> 16 & 0xff);
			buffer[offset + 2] = (byte)(len >> 8 & 0xff);
			buffer[offset + 3] = (byte)(len & 0xff);
		}

		private yfivb messageType;

		public yfivb xmint {
			get { return messageType; }
		}

		/// <summary>
		/// Every handshake message passes the same dhhjr.wdmsf value to the base class; only the
		/// handshake type varies.
		/// </summary>
		public bouqe(yfivb type) : base(dhhjr.wdmsf) {
			this.messageType = type;
		}

		/// <summary>
		/// Only the type byte at offset is read here; length checks and parsing of the body are
		/// left to the chosen constructor.
		/// </summary>
		public static new bouqe trnhh(byte[] buffer, int offset, int length, TlsProtocol protocol, TlsCipher cipher) {
			yfivb type = (yfivb)buffer[offset];

			switch (type) {
				case yfivb.ywlyw:
					return new jhfrd(buffer, offset, length);
				case yfivb.fzgze:
					return new wwhha(buffer, offset, length);
				case yfivb.plalh:
					return new oupss(buffer, offset, length);
				case yfivb.zowzy:
					return new srffc(buffer, offset, length);
				case yfivb.onibj:
					return new pzmfv(buffer, offset, length, protocol, cipher);
				case yfivb.mdpan:
					return new jkpzi(buffer, offset, length, protocol);
				case yfivb.ckdyv:
					return new ohwqd(buffer, offset, length);
				case yfivb.iyyqv:
					return new onyqc(buffer, offset, length, protocol);
				case yfivb.qfedr:
					return new jotyx(buffer, offset, length);
				case yfivb.djwse:
					return new hzbxl(buffer, offset, length);
			}

			// A type byte with no case here gives null instead of an exception, so callers must
			// check for it.
			return null;
		}

		/// <summary>
		/// Reads signature algorithm from buffer.
		/// </summary>
		protected static void pkuse(byte[] buffer, ref int offset, out SignatureHashAlgorithm? hashAlgorithm, out KeyAlgorithm? keyAlgorithm, out SignatureParameters parameters) {
			// parameters stays null except on the PSS path.
			parameters = null;
			byte a = buffer[offset];

			if (a == (byte)eivpd.psddr) {
				/* pss algorithm */
				var alg = (allxv)(buffer[offset] << 8 | buffer[offset + 1]);

				HashingAlgorithmId hashingAlgorithm;

				switch (alg) {
					case allxv.gtvll:
						hashingAlgorithm = HashingAlgorithmId.SHA256;
						break;
					case allxv.glfck:
						hashingAlgorithm = HashingAlgorithmId.SHA384;
						break;
					case allxv.zmimn:
						hashingAlgorithm = HashingAlgorithmId.SHA512;
						break;
					default:
						throw new TlsException(qgcxo.lnwqc, "Unsupported algorithm.");
				}

				var pssParameters = new SignatureParameters();
				pssParameters.HashAlgorithm = hashingAlgorithm;
				pssParameters.PaddingScheme = SignaturePaddingScheme.Pss;
				parameters = pssParameters;
				// On this path the real hash is in parameters.HashAlgorithm; hashAlgorithm is set
				// to Unsupported, and the key is always RSA.
				hashAlgorithm = SignatureHashAlgorithm.Unsupported;
				keyAlgorithm = KeyAlgorithm.RSA;

				offset += 2;
				return;
			}

			// For other codes the first byte names the hash and the second names the key; any byte
			// not listed throws, and offset is then left unchanged.
			switch ((fgafj)a) {
				case fgafj.ljkeg:
					throw new TlsException(qgcxo.lnwqc, "Unexpected algorithm.");

				case fgafj.kndto:
					hashAlgorithm = SignatureHashAlgorithm.SHA1;
					break;
				case fgafj.fbyln:
					hashAlgorithm = SignatureHashAlgorithm.SHA256;
					break;
				case fgafj.xcyox:
					hashAlgorithm = SignatureHashAlgorithm.SHA384;
					break;
				case fgafj.owubv:
					hashAlgorithm = SignatureHashAlgorithm.SHA512;
					break;
				default:
					throw new TlsException(qgcxo.lnwqc, "Unsupported algorithm.");
			}

			switch ((koxcd)buffer[offset + 1]) {
				case koxcd.ejzju:
					keyAlgorithm = KeyAlgorithm.RSA;
					break;
				case koxcd.flqqf:
					keyAlgorithm = KeyAlgorithm.DSA;
					break;
				case koxcd.qptac:
					keyAlgorithm = KeyAlgorithm.ECDsa;
					break;
				default:
					throw new TlsException(qgcxo.lnwqc, "Unsupported algorithm.");
			}

			offset += 2;
		}

		/// <summary>
		/// Writes only the hash-byte/key-byte form and cannot produce a PSS code. If the key
		/// algorithm is rejected, the hash byte has already been written and offset has moved by
		/// one.
		/// </summary>
		protected static void dusit(SignatureHashAlgorithm hashAlgorithm, KeyAlgorithm keyAlgorithm, byte[] buffer, ref int offset) {
			switch (hashAlgorithm) {
				case SignatureHashAlgorithm.MD5:
				case SignatureHashAlgorithm.MD4:
					throw new TlsException(qgcxo.lnwqc, "Unexpected algorithm.");

				case SignatureHashAlgorithm.SHA1:
					buffer[offset] = (byte)fgafj.kndto;
					break;
				case SignatureHashAlgorithm.SHA256:
					buffer[offset] = (byte)fgafj.fbyln;
					break;
				case SignatureHashAlgorithm.SHA384:
					buffer[offset] = (byte)fgafj.xcyox;
					break;
				case SignatureHashAlgorithm.SHA512:
					buffer[offset] = (byte)fgafj.owubv;
					break;
				default:
					throw new TlsException(qgcxo.lnwqc, "Unexpected algorithm.");
			}
			offset++;

			switch (keyAlgorithm) {
				case KeyAlgorithm.RSA:
					buffer[offset] = (byte)koxcd.ejzju;
					break;
				case KeyAlgorithm.DSA:
					buffer[offset] = (byte)koxcd.flqqf;
					break;
				case KeyAlgorithm.ECDsa:
					buffer[offset] = (byte)koxcd.qptac;
					break;
				default:
					throw new TlsException(qgcxo.lnwqc, "Unexpected algorithm.");
			}
			offset++;
		}

		/// <summary>
		/// Tries the preferred hash first, then SHA256, SHA384, SHA512 and SHA1, in that order. For
		/// example, if the list holds only SHA1 and SHA384 pairs for the key and there is no
		/// preference, SHA384 is returned.
		/// </summary>
		internal static SignatureHashAlgorithm ylqqa(dzieq<byte> algorithms, KeyAlgorithm keyAlgorithm, SignatureHashAlgorithm preferred) {
			// A preferred value cast to -1 means there is no preference, so the fixed order is
			// used.
			if ((int)preferred != -1 && ittik(algorithms, keyAlgorithm, preferred))
				return preferred;

			if (ittik(algorithms, keyAlgorithm, SignatureHashAlgorithm.SHA256))
				return SignatureHashAlgorithm.SHA256;

			if (ittik(algorithms, keyAlgorithm, SignatureHashAlgorithm.SHA384))
				return SignatureHashAlgorithm.SHA384;

			if (ittik(algorithms, keyAlgorithm, SignatureHashAlgorithm.SHA512))
				return SignatureHashAlgorithm.SHA512;

			if (ittik(algorithms, keyAlgorithm, SignatureHashAlgorithm.SHA1))
				return SignatureHashAlgorithm.SHA1;

			return SignatureHashAlgorithm.Unsupported;
		}

		/// <summary>
		/// Uses Default padding, so only the hash/key pair form is searched.
		/// </summary>
		internal static bool ittik(dzieq<byte> algs, KeyAlgorithm keyAlgorithm, SignatureHashAlgorithm signatureHashAlgorithm) =>
			lxryc(algs, keyAlgorithm, signatureHashAlgorithm, SignaturePaddingScheme.Default);

		/// <summary>
		/// Checks whether given key algorithm, hash algorithm and padding scheme is contained in a signature algorithm set.
		/// </summary>
		/// <param name="algs">Signature algorithms bytes in TLS format.</param>
		/// <param name="keyAlgorithm">Key algorithm.</param>
		/// <param name="signatureHashAlgorithm">Hash algorithm.</param>
		/// <param name="paddingScheme">Signature padding scheme.</param>
		internal static bool lxryc(dzieq<byte> algs, KeyAlgorithm keyAlgorithm, SignatureHashAlgorithm signatureHashAlgorithm, SignaturePaddingScheme paddingScheme) {
			// When algs.hgfpu is true, any combination is accepted. ylqqa then returns preferred,
			// or SHA256 if there is no preference.
			if (algs.hgfpu)
				return true;

			if (paddingScheme == SignaturePaddingScheme.Pss) {
				if (keyAlgorithm != KeyAlgorithm.RSA)
					return false;

				allxv pssAlgorithm;
				switch (signatureHashAlgorithm) {
					case SignatureHashAlgorithm.SHA256:
						pssAlgorithm = allxv.gtvll;
						break;
					case SignatureHashAlgorithm.SHA384:
						pssAlgorithm = allxv.glfck;
						break;
					case SignatureHashAlgorithm.SHA512:
						pssAlgorithm = allxv.zmimn;
						break;
					default:
						return false;
				}

				// Entries start at index 2, which skips the two-byte length prefix that oiknh
				// checks. For bytes [0,4,a,b,c,d], pgxxk is 6, so the pairs at i=2 and i=4 are
				// compared.
				for (int i = 2; i < algs.pgxxk; i += 2) {
					var alg = (allxv)(algs[i] << 8 | algs[i + 1]);
					if (alg == pssAlgorithm)
						return true;
				}

				return false;
			}

			// A pair with an unknown hash byte or key byte is skipped, not rejected. A match needs
			// both the hash and the key to agree.
			for (int i = 2; i < algs.pgxxk; i += 2) {
				SignatureHashAlgorithm hash;
				switch ((fgafj)algs[i]) {
					case fgafj.kndto:
						hash = SignatureHashAlgorithm.SHA1;
						break;
					case fgafj.fbyln:
						hash = SignatureHashAlgorithm.SHA256;
						break;
					case fgafj.xcyox:
						hash = SignatureHashAlgorithm.SHA384;
						break;
					case fgafj.owubv:
						hash = SignatureHashAlgorithm.SHA512;
						break;
					default:
						continue;
				}

				if (hash != signatureHashAlgorithm)
					continue;

				KeyAlgorithm key;
				switch ((koxcd)algs[i + 1]) {
					case koxcd.ejzju:
						key = KeyAlgorithm.RSA;
						break;
					case koxcd.flqqf:
						key = KeyAlgorithm.DSA;
						break;
					case koxcd.qptac:
						key = KeyAlgorithm.ECDsa;
						break;
					default:
						continue;
				}

				if (key == keyAlgorithm)
					return true;
			}

			return false;
		}
	}
}
