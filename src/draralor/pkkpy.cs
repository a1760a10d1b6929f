using System;
using System.Collections.Generic;
using Rebex.Utils;

namespace draralor
{
	/// <summary>
	/// TLS EncryptedExtensions handshake message.
	/// </summary>
	internal class pkkpy : sbnsj, dnbcv {
		public const string TypeName = "EncryptedExtensions";

		[ReadOnlyField] private dzieq<vdxbb> extensions;
		private dnbcv handshakeMessageExtensionContainer;

		/// <summary>
		/// A null header means the message is assembled locally; otherwise the header type must be
		/// EncryptedExtensions.
		/// </summary>
		public pkkpy(eadmj header, dzieq<vdxbb> extensions) : base(header) {
			if (header != null && header.oaakm != wiesh.EncryptedExtensions) throw new ArgumentException("header");

			this.extensions = extensions;
			// The container is built once; the extension view is marked read-only, so it stays
			// consistent.
			handshakeMessageExtensionContainer = ywdow.mwuzf(this.extensions);
		}

		public pkkpy(dzieq<vdxbb> extensions) : this(null, extensions) { }

		/// <summary>
		/// Gets the extensions encrypted in this <see cref="EncryptedExtension"/> message.
		/// </summary>
		public dzieq<vdxbb> pypko {
			get {
				oxrlt();
				return extensions;
			}
		}


		#region implements dnbcv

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

		#region Ovverides

		public override string tarnj() { oxrlt(); return TypeName; }

		public override string ToString() {
			oxrlt();

			return tarnj();
		}

		protected override int gzqbl() {
			var extensionContainerLength = pzont();
			// The 2 extra bytes are the length prefix of the extension list, so an empty list
			// still gives a body of 2.
			extensionContainerLength += 2; // + extensions length

			return extensionContainerLength;
		}

		protected override wiesh pklfb() { return wiesh.EncryptedExtensions; }

		protected override mmylx<mptrx> dvywq(nntla connectionState) { return connectionState.epymo(this); }
		#endregion
	}
}
