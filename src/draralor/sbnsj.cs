/*
 * Base class for handshake messages that holds an optional header, raw bytes and a disposed flag.
 * When no header was supplied, the first read of wqnfw builds one from the subclass's pklfb type
 * and gzqbl size and caches it. azcpi rejects a null connection state and forwards to the
 * subclass's dvywq.
 */
namespace draralor {
    using System;
    using Rebex;
    using Rebex.Net;

    internal abstract class sbnsj : IDisposable {
        bool disposed;
        eadmj header;
        dzieq<byte> rawData;

        public abstract string tarnj();

        protected sbnsj(eadmj header) {
            this.header = header;
            this.disposed = false;
        }

        protected sbnsj() : this(null) { }

        /// <summary>
        /// Built once on first read and stored, so later reads return the same header instance.
        /// </summary>
        public eadmj wqnfw { get { this.oxrlt(); var current = this.header; if (current == null) { var created = this.yrvrl(); this.header = current = created; } return current; } }

        public virtual dzieq<byte> naguw {
            get { oxrlt(); return this.rawData; }
            // Storing raw bytes also sets the header's ybafc to vwwze(0, 4) of the new data, or to
            // an empty sequence when the data reports hgfpu. This may create the header first.
            set { this.oxrlt(); this.rawData = value; this.UpdateHeaderBytes(); }
        }

        public virtual dzieq<byte> mczsf { get { this.oxrlt(); return this.naguw; } }
        public virtual bool wqhss { get { this.oxrlt(); return false; } }

        /// <summary>
        /// The wzzvv hook runs before the flag is set, so an override can still use guarded members
        /// during its cleanup.
        /// </summary>
        public void Dispose() { this.wzzvv(true); this.disposed = true; }

        public virtual mmylx<mptrx> azcpi(nntla connectionState) { this.oxrlt(); if (connectionState == null) throw new ArgumentNullException(nameof(connectionState)); var result = this.dvywq(connectionState); return result; }

        public virtual deqwe<fwocq> dtema() => deqwe<fwocq>.pmvke;

        protected abstract int gzqbl();
        protected abstract wiesh pklfb();
        protected abstract mmylx<mptrx> dvywq(nntla connectionState);

        public override string ToString() {
            this.oxrlt();
            return this.tarnj();
        }

        protected virtual eadmj yrvrl() {
            this.oxrlt();
            // The size from gzqbl is cast to plwlb for the header's length.
            var created = new eadmj(this.pklfb(), (plwlb)this.gzqbl());
            return created;
        }

        protected virtual void wzzvv(bool disposing) { }

        protected virtual void oxrlt() {
            if (this.disposed)
                ywjvt.uycel(this.GetType());
        }

        private void UpdateHeaderBytes() { this.wqnfw.ybafc = this.rawData.hgfpu ? dzieq<byte>.pklaw : this.rawData.vwwze(0, 4); }
    }
}
