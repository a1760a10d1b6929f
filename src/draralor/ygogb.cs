/*
 * Holds an authentication tag as a value type: the zrlxb result of the input bytes, their declared
 * size, and a flag marking that a constructor ran so a default instance is caught before use.
 * Equality and hashing combine both data and size.
 */
using System;

namespace draralor
{
    internal struct ygogb : IEquatable<ygogb>
    {
        [Rebex.Utils.ReadOnlyField]
        private dzieq<byte> data;

        [Rebex.Utils.ReadOnlyField]
        private readonly rkfqv size;

        [Rebex.Utils.ReadOnlyField]
        private bool initialized;

        public ygogb(
            dzieq<byte> value, rkfqv size)
        {
            // pgxxk is compared with size through rkfqv's implicit int conversion. For example, 15
            // bytes with a size of 16 throws.
            if (value.pgxxk != size) throw new ArgumentException(nameof(value));
            data = value.zrlxb();
            this.size = size;
            initialized = true;
        }

        /// <summary>
        /// The size is taken from the input's own pgxxk, so the length check in the main
        /// constructor always passes.
        /// </summary>
        public ygogb(
            dzieq<byte> value)
            : this(value, new rkfqv(value.pgxxk))
        {
        }

        public bool bmtxy => initialized;

        public dzieq<byte> bvafx => data;

        public rkfqv bzwoi => size;

        public void lwxtc()
        {
            if (!bmtxy) ywjvt.yavjm<ygogb>();
        }

        public static implicit operator dzieq<byte>(
            ygogb authTag)
        {
            // A default(ygogb) reaches ywjvt.yavjm here before bvafx is read.
            authTag.lwxtc();
            return authTag.bvafx;
        }

        public bool Equals(
            ygogb other)
        {
            return data.Equals(other.data) && size.Equals(other.size);
        }

        public override bool Equals(
            object obj)
        {
            if (!ReferenceEquals(null, obj)) return (obj is ygogb) && Equals((ygogb)obj);
            return false;
        }

        public override int GetHashCode()
        {
            return data.GetHashCode() * 397 ^ size.GetHashCode();
        }
    }
}
