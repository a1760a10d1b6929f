using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Utils;


namespace draralor
{
	/// <summary>
	/// Represents a pseudo-message carrying client's handshake settings and collected server extensions.
	/// </summary>
	internal class sdver : sbnsj {
		private readonly njuhw handshakeSettings;
		[ReadOnlyField] private dzieq<ushort> cipherSuites;

		private System.Collections.Generic.Dictionary<hyeyu, tqlsz> serverExtensions;

		/// <summary>
		/// Cipher suites are copied from the settings once, at construction.
		/// </summary>
		public sdver(njuhw handshakeSettings) {
			if (handshakeSettings == null) throw new ArgumentNullException("handshakeSettings");
			this.handshakeSettings = handshakeSettings;

			this.cipherSuites = handshakeSettings.vuwjy;
			// The collection starts empty and is filled by AddExtension while the handshake is
			// built.
			this.serverExtensions = new System.Collections.Generic.Dictionary<hyeyu, tqlsz>();
		}

		public njuhw solnt {
			get {
				oxrlt();
				return handshakeSettings;
			}
		}

		/// <summary>
		/// Gets the cipher suites taken from <see cref="njuhw" />.
		/// </summary>
		public dzieq<ushort> ujmqg {
			get {
				oxrlt();
				return cipherSuites;
			}
		}

		public override bool wqhss { get { oxrlt(); return true; } }

		public IEnumerable<tqlsz> ServerExtensions {
			get {
				oxrlt();
				return serverExtensions.Values;
			}
		}

		public void kylal(tqlsz serverExtension) {
			oxrlt();
			serverExtensions.Add(serverExtension.zrbnk, serverExtension);
		}

		/// <summary>
		/// This defers to the collection to find exactly one extension of the given type.
		/// </summary>
		public tqlsz ortni(hyeyu type) {
			oxrlt();
			return serverExtensions[type];
		}

		public bool ContainsExtension(hyeyu type) {
			oxrlt();
			return serverExtensions.ContainsKey(type);
		}

		public void qfund() {
			oxrlt();
			serverExtensions.Clear();
		}

		public override string tarnj() {
			oxrlt();
			return "ClientStartHandshake";
		}

		protected override mmylx<mptrx> dvywq(nntla connectionState) { return connectionState.ngzvj(this); }

		protected override int gzqbl() {
			return 0;
		}

		protected override wiesh pklfb() { return wiesh.soypu; }

	}
}
