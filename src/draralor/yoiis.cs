/*
 * Keeps one tqlsz per named group, keyed by its zrbnk value, and owns the stored values. jmeri
 * disposes every stored value and empties the map, and lgtbp runs that cleanup before marking the
 * instance disposed. Every member calls vrfdx first, which reports use after disposal.
 */
namespace draralor {
    using System;
    using System.Collections.Generic;
    using Rebex;
    using Rebex.Net;

    internal class yoiis {
        readonly IDictionary<hyeyu, tqlsz> keysByGroup;

        public yoiis() {
            this.keysByGroup = new System.Collections.Generic.Dictionary<hyeyu, tqlsz>();
        }

        public IEnumerable<tqlsz> bdfsq { get { this.vrfdx(); return this.keysByGroup.Values; } }

        public void dkpur(tqlsz keysForNamedGroup) {
            this.vrfdx();
            if (keysForNamedGroup == null)
                throw new ArgumentNullException(nameof(keysForNamedGroup));
            // Dictionary.Add throws ArgumentException if a value for the same group is already
            // stored.
            this.keysByGroup.Add(keysForNamedGroup.zrbnk, keysForNamedGroup);
        }

        /// <summary>
        /// A missing group returns the default tqlsz instead of throwing; use srrqc to test whether
        /// a group is present.
        /// </summary>
        public tqlsz efjrx(hyeyu namedGroup) { tqlsz keys; this.vrfdx(); this.keysByGroup.TryGetValue(namedGroup, out keys); return keys; }
        public bool srrqc(hyeyu namedGroup) { this.vrfdx(); return this.keysByGroup.ContainsKey(namedGroup); }

        public void jmeri() {
            this.vrfdx();
            ssrqg.jfciu<tqlsz>(this.keysByGroup.Values, keys => keys.Dispose());
            this.keysByGroup.Clear();
        }
        bool disposed;
        /// <summary>
        /// bgorx runs jmeri while disposed is still false, so jmeri's vrfdx check passes; the flag
        /// is set only afterwards.
        /// </summary>
        public void lgtbp() { this.bgorx(true); this.disposed = true; }
        protected virtual void vrfdx() {
            if (disposed)
                ywjvt.uycel(this.GetType());
        }
        protected void bgorx(bool disposing) {
            if (disposing)
                this.jmeri();
        }
    }
}
