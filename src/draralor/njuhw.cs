/*
 * Holds TLS connection settings built from required cipher suites, named groups and signature
 * algorithms. It also carries mutable credentials, versions, switches, parameters and key exchange
 * modes, whose defaults are set in the constructor. Most accessors call bnuvf first, so use after
 * Dispose is reported; yfjhf and vuwjy skip that check. The class creates and owns an mskqc key
 * store, releases it through nunoe on Dispose, and szjxu turns the current yfjhf value into an
 * euqhz.
 */
namespace draralor {
    using System;
    using System.Linq;
    using Rebex.Net;
    using Rebex.Utils;

    /// <summary>
    /// Implements configuration of TLS connections.
    /// </summary>
    internal class njuhw : IDisposable {
        bool disposed;

        /// <summary>
        /// Only the Dispose path (disposing true) releases the key store, and Dispose's flag keeps
        /// this from running twice.
        /// </summary>
        protected virtual void yytrs(bool disposing) {
            if (disposing)
                this.keyStore.nunoe();
        }

        /// <summary>
        /// Once disposed, hands off to ywjvt.uycel with the runtime type; every guarded property
        /// calls this first.
        /// </summary>
        protected virtual void bnuvf() {
            if (this.disposed)
                ywjvt.uycel(this.GetType());
        }
        rieji credentials;
        dzieq<fwocq> versions;
        mskqc keyStore;
        readonly dzieq<mnahm> cipherSuites;
        readonly dzieq<hyeyu> namedGroups;
        readonly dzieq<allxv> signatureAlgorithms;
        bool firstSwitch;
        bool secondSwitch;
        bool thirdSwitch;
        bool fourthSwitch;
        deqwe<TlsParameters> parameters;
        dzieq<hfpoe> additionalEntries;
        dzieq<uuxsf> keyExchangeModes;

        /// <summary>
        /// Each of the three collections must pass the hgfpu check, or an ArgumentException names
        /// the offending parameter.
        /// </summary>
        public njuhw(dzieq<mnahm> cipherSuites, dzieq<hyeyu> namedGroups, dzieq<allxv> signatureAlgorithms) {
            if (cipherSuites.hgfpu)
                throw new ArgumentException("Collection cannot be empty.", nameof(cipherSuites));
            if (namedGroups.hgfpu)
                throw new ArgumentException("Collection cannot be empty.", nameof(namedGroups));
            if (signatureAlgorithms.hgfpu)
                throw new ArgumentException("Collection cannot be empty.", nameof(signatureAlgorithms));
            this.cipherSuites = cipherSuites;
            this.namedGroups = namedGroups;
            // When mruul.ybjgj is false, the named groups are filtered through jdclm.vhtzz. If the
            // filter leaves nothing, construction fails.
            if (!mruul.ybjgj) {
                this.namedGroups = (dzieq<hyeyu>)jdclm.vhtzz(namedGroups).ToArray();
                if (this.namedGroups.pgxxk == 0) throw new ArgumentException("NamedGroups collection is empty after removing FFDH groups.");
            }

            this.signatureAlgorithms = signatureAlgorithms;
            // Default versions are fwocq.ynsxv and fwocq.dhuti; callers can replace them through
            // tjqvr.
            this.versions = (dzieq<fwocq>)new fwocq[] { fwocq.ynsxv, fwocq.dhuti };
            this.firstSwitch = false;
            this.keyStore = new mskqc();
            this.secondSwitch = true;
            this.thirdSwitch = false;
            // fourthSwitch takes its default from mruul.rphai, while the other three switches
            // start as false, true and false.
            this.fourthSwitch = mruul.rphai;
            this.parameters = deqwe<TlsParameters>.pmvke;
            this.additionalEntries = dzieq<hfpoe>.pklaw;
            // Default key exchange modes are default(uuxsf) and uuxsf.txlhj, replaceable through
            // jvqhj.
            this.keyExchangeModes = (dzieq<uuxsf>)new uuxsf[] { default(uuxsf), uuxsf.txlhj };
            // Ids are built from the constructor argument in the caller's order, each suite cast
            // to ushort. They are taken from the unfiltered cipherSuites, and the readonly field
            // is never rebuilt.
            this.cipherSuiteIds = (dzieq<ushort>)cipherSuites.Select(suite => (ushort)suite).ToArray();
            this.options = axsgw.cqjla;
            this.disposed = false;
        }

        public rieji lommf {
            get { this.bnuvf(); return this.credentials; }
            set { this.bnuvf(); this.credentials = value; }
        }

        public dzieq<fwocq> tjqvr {
            get { this.bnuvf(); return this.versions; }
            set { this.bnuvf(); this.versions = value; }
        }

        public deqwe<TlsParameters> hpani {
            get { this.bnuvf(); return this.parameters; }
            set { this.bnuvf(); this.parameters = value; }
        }

        public dzieq<mnahm> zxtwd {
            get { this.bnuvf(); return this.cipherSuites; }
        }

        public dzieq<hyeyu> actvf {
            get { this.bnuvf(); return this.namedGroups; }
        }

        public dzieq<allxv> vvdgo {
            get { this.bnuvf(); return this.signatureAlgorithms; }
        }

        public bool mluee {
            get { this.bnuvf(); return this.firstSwitch; }
            set { this.bnuvf(); this.firstSwitch = value; }
        }

        public bool jsqnm {
            get { this.bnuvf(); return this.secondSwitch; }
            set { this.bnuvf(); this.secondSwitch = value; }
        }

        public bool dbdae {
            get { this.bnuvf(); return this.thirdSwitch; }
            set { this.bnuvf(); this.thirdSwitch = value; }
        }

        public bool nuhjl {
            get { this.bnuvf(); return this.fourthSwitch; }
            set { this.bnuvf(); this.fourthSwitch = value; }
        }

        public dzieq<hfpoe> jtlkg {
            get { this.bnuvf(); return this.additionalEntries; }
            set { this.bnuvf(); this.additionalEntries = value; }
        }

        public dzieq<uuxsf> jvqhj {
            get { this.bnuvf(); return this.keyExchangeModes; }
            set { this.bnuvf(); this.keyExchangeModes = value; }
        }

        /// <summary>
        /// Precomputed ushort form of the cipher suites, exposed through vuwjy without a disposal
        /// check.
        /// </summary>
        [ReadOnlyField]
        private readonly dzieq<ushort> cipherSuiteIds;
        ulong options;
        /// <summary>
        /// Starts at axsgw.cqjla and is read and written without the disposal check; szjxu reads it
        /// through this property.
        /// </summary>
        public ulong yfjhf {
            get { return this.options; }
            set { this.options = value; }
        }

        public dzieq<ushort> vuwjy => this.cipherSuiteIds;


        public mskqc hgfja {
            get { this.bnuvf(); return this.keyStore; }
        }

        /// <summary>
        /// Repeated calls return early, so the key store is released at most once.
        /// </summary>
        public void Dispose() {
            if (this.disposed) return;
            this.yytrs(true);
            this.disposed = true;
        }

        /// <summary>
        /// Virtual so subclasses can supply a different euqhz; this default wraps the current yfjhf
        /// value.
        /// </summary>
        public virtual euqhz szjxu() => new euqhz(this.yfjhf);
    }
}
