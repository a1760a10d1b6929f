/*
 * Models a handshake message of type wiesh.ggjzr that carries a request-context byte sequence and
 * a list of extensions. Extension queries go through an index built by ywdow.mwuzf at
 * construction, after a disposal check on each call. Processing is handed to the connection
 * state's qkmox.
 */
namespace draralor {
    using System;
    using Rebex;
    using Rebex.IO;
    using Rebex.Net;
    using Rebex.Utils;
    using System.Collections.Generic;

    internal class osdku : sbnsj, dnbcv {
        public const string ulmpr = "CertificateRequest";
        [ReadOnlyField]
        private dzieq<vdxbb> extensions;
        [ReadOnlyField]
        private dzieq<byte> requestContext;
        private dnbcv extensionLookup;
        public osdku(eadmj header, dzieq<byte> requestContext, dzieq<vdxbb> extensions) : base(header) {
            if (header != null && header.oaakm != wiesh.ggjzr) throw new ArgumentException(nameof(header));
            this.requestContext = requestContext;
            this.extensions = extensions;
            // The lookup is built once from the initial extensions, and nothing in this class
            // rebuilds it.
            this.extensionLookup = ywdow.mwuzf(extensions);
        }

        public osdku(dzieq<byte> requestContext, dzieq<vdxbb> extensions) : this(null, requestContext, extensions) { }

        public dzieq<byte> hnnpq { get { this.oxrlt(); return this.requestContext; } }
        public dzieq<vdxbb> pypko { get { this.oxrlt(); return this.extensions; } }

        public IEnumerable<vdxbb> rixbd(hvxvq extensionType) { this.oxrlt(); return this.extensionLookup.rixbd(extensionType); }
        public int pzont() { this.oxrlt(); return this.extensionLookup.pzont(); }
        public bool lhcvv(hvxvq extensionType) { this.oxrlt(); return this.extensionLookup.lhcvv(extensionType); }

        /// <summary>
        /// True when the request context does not report hgfpu.
        /// </summary>
        public bool orrch() { this.oxrlt(); return !(this.requestContext.hgfpu); }
        public override string tarnj() { this.oxrlt(); return ulmpr; }
        public override string ToString() { this.oxrlt(); return qdbpj.orolo(this, new yddbw()).ToString(); }

        protected override mmylx<mptrx> dvywq(nntla connectionState) => connectionState.qkmox(this);

        /// <summary>
        /// Body size is 1 byte for the context length, plus the context bytes, plus 2 bytes, plus
        /// the value from pzont. For example, a 4-byte context with pzont of 10 gives 1 + 4 + 2 +
        /// 10 = 17.
        /// </summary>
        protected override int gzqbl() => 1 + this.hnnpq.pgxxk + 2 + this.pzont();

        protected override wiesh pklfb() { return wiesh.ggjzr; }
    }
}
