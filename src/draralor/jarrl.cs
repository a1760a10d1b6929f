/*
 * Immutable pair of two byte sequences with value equality, so it can serve as a dictionary or set
 * key.
 */
namespace draralor {
    using System;
    using Rebex.IO;
    using Rebex.Net;
    using Rebex.Security.Cryptography;

    internal struct jarrl : IEquatable<jarrl> {
        public jarrl(dzieq<byte> x, dzieq<byte> y) : this() {
            // Either sequence that reports hgfpu is rejected with ArgumentNullException, so a
            // constructed value has passed that check for both.
            if (x.hgfpu)
                throw new ArgumentNullException(nameof(x));
            if (y.hgfpu)
                throw new ArgumentNullException(nameof(y));
            this.hytzz = x;
            this.knzmy = y;
            // aruxw is set only here, so it stays false in default(jarrl) and tells constructed
            // values apart from default ones.
            this.aruxw = true;
        }

        public bool aruxw { get; private set; }
        public byte uvzjp => 4;
        public dzieq<byte> hytzz { get;  private set;             }
        public dzieq<byte> knzmy { get;  private set;             }
        public bool Equals(jarrl other) => (((((this.aruxw == other.aruxw))) && ((this.hytzz.Equals(other.hytzz))) && ((this.knzmy.Equals(other.knzmy)))));
        // ============== Equality ===============.Begin
        public override bool Equals(object obj) { if (((object.ReferenceEquals(null, obj)))) return false; return ((obj is jarrl)) && Equals((jarrl)(obj)); }

        /// <summary>
        /// Combines the flag and both sequence hashes using the multiplier 397. The unchecked block
        /// lets the multiplication wrap instead of throwing on overflow, and the fields used match
        /// those that Equals compares.
        /// </summary>
        public override int GetHashCode() { unchecked {
            int hash = this.aruxw.GetHashCode();
            hash = (hash * 397) ^ this.hytzz.GetHashCode();
            hash = (hash * 397) ^ this.knzmy.GetHashCode();
            return hash; } }
        // ============== Equality ===============.End
    }
}
