/*
 * Handshake message that keeps its raw extension block in wluzu. tgkej walks the block as
 * type/length/data entries to find one extension. oiknh uses tgkej to fetch the xfgef.ppjjj
 * extension and checks that it is a valid length-prefixed list of two-byte entries.
 */
namespace draralor {
	using System;
	using Rebex;
	using Rebex.IO;
	using Rebex.Net;
	using Rebex.Security;
	using Rebex.Security.Certificates;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// TLS handshake message.
	/// </summary>
	internal abstract class xhczh : bouqe {
		protected const long lvsnl = 584408090732398591L;
		protected const long ayfwv = 289079130408878080L;

		protected const long sswqo = 211106568599552L;

		protected const long mfbjb = 8926398345262397440L;
		protected const long hrhel = 296960497402511360L;
		protected const long ajfbq = 8349673709144899584L;
		protected const long fmnpq = 2073L;
		protected const long vybfy = 196992L;

		protected const long smwnt = 5764607523035287595L;

		protected byte[] wluzu;

		public xhczh(yfivb type) : base(type) {
		}

		public byte[] rrtjl {
			get { return wluzu; }
		}

		public dzieq<byte> oiknh() {
			// An absent extension comes back as dzieq<byte>.pklaw, and its hgfpu state is returned
			// without validation.
			dzieq<byte> e = tgkej(xfgef.ppjjj, false);

			if (e.hgfpu)
				return e;

			// The total length must be even, and the leading two-byte length plus 2 must equal the
			// total. For [0,4,a,b,c,d]: 4+2=6, so it passes; a 5-byte value fails.
			if ((e.pgxxk & 1) != 0 || ((e[0] << 8) + e[1] + 2) != e.pgxxk)
				throw new TlsException(qgcxo.rxnap, "Invalid extension data.");

			return e;
		}

		/// <summary>
		/// Returns value of specified extension.
		/// </summary>
		/// <param name="extensionType">Type of the extension.</param>
		/// <param name="raw">Raw content of the extension.</param>
		public dzieq<byte> tgkej(xfgef extensionType, bool raw = false) {
			if (wluzu == null)
				return dzieq<byte>.pklaw;

			estfw reader = new estfw(wluzu);
			// The loop continues only while at least two bytes remain before the end of the block.
			int skipTo = reader.ztfdt-1;
			while (reader.wkqoh < skipTo) {
				xfgef n = (xfgef)reader.wiroe();

				dzieq<byte> dataLength = dzieq<byte>.pklaw;

				if (raw) {
					// In raw mode the two length bytes are captured, then the reader steps back so
					// wiroe reads them again as the length. The result is then built from both the
					// length bytes and the data.
					dataLength = supcr.yhtgy(reader.apvlw(2));
					reader.wkqoh -= 2;
				}

				int j = reader.wiroe();

				if (n == extensionType) {
					var slice = reader.apvlw(j);
					if (!raw) return (dzieq<byte>)slice;
					return supcr.yhtgy(slice).pblcs(dataLength);
				} else {
					// A non-matching entry is skipped by its declared length. The first entry of
					// the requested type wins, and later duplicates are never reached.
					reader.ibfhi(j);
				}
			}

			return dzieq<byte>.pklaw;
		}
	}
}
