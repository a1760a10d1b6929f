/*
 * Models a handshake message that holds a request-context byte sequence and a certificate list. It
 * gives the sbnsj base the message type and body size, so the base can build a header later when
 * none is supplied. Processing is double-dispatched: azcpi in the base calls dvywq here, which
 * passes the message to the connection state's gqbic.
 */
namespace draralor {
    using System;
    using Rebex;
    using Rebex.IO;
    using Rebex.Net;
    using Rebex.Utils;

    internal class iwhee : sbnsj {
        public const string rtzmj = "Certificate";
        [ReadOnlyField]
        private dzieq<byte> requestContext;
        [ReadOnlyField]
        private dzieq<lskat> certificates;

        public iwhee(eadmj header, dzieq<byte> certificateRequestContext, dzieq<lskat> certificateList) : base(header) {
            // A supplied header must carry type wiesh.cfhun. A null header is allowed, and the
            // base later creates one from pklfb and gzqbl.
            if (header != null && header.oaakm != wiesh.cfhun) throw new ArgumentException(nameof(header));
            this.requestContext = certificateRequestContext;
            this.certificates = certificateList;
        }

        public iwhee(dzieq<byte> certificateRequestContext, dzieq<lskat> certificateList) : this(null, certificateRequestContext, certificateList) { }

        public dzieq<byte> lymad { get { this.oxrlt(); return this.requestContext; } }
        public dzieq<lskat> hzvfx { get { this.oxrlt(); return this.certificates; } }

        /// <summary>
        /// Body size is 1 length byte, plus the context bytes, plus 3 length bytes, plus the list
        /// size from wjgyu.xjrnc. For example, an empty context with a list measuring 100 gives 1 +
        /// 0 + 3 + 100 = 104.
        /// </summary>
        protected override int gzqbl() => 1 + this.lymad.pgxxk + 3 + wjgyu.xjrnc(this.hzvfx);

        protected override wiesh pklfb() => wiesh.cfhun;

        public override string tarnj() { this.oxrlt(); return rtzmj; }

        protected override mmylx<mptrx> dvywq(nntla connectionState) => connectionState.gqbic(this);

        public override string ToString() => qdbpj.tuvuq(this, new yddbw()).ToString();
    }
}
