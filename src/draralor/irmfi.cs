/*
 * Wraps a byte sequence whose pgxxk is exactly 5 as a value type. It records whether the instance
 * was built through its constructor, so a default instance can be caught before its bytes are
 * used.
 */
using System;

namespace draralor
{
    internal struct irmfi : IEquatable<irmfi>
    {
        [Rebex.Utils.ReadOnlyField]
        private dzieq<byte> data;

        [Rebex.Utils.ReadOnlyField]
        private bool initialized;

        public irmfi(
            dzieq<byte> value)
        {
            // Any other pgxxk, such as 4 or 13, is rejected. A default(irmfi) never runs this
            // check and keeps initialized false.
            if (value.pgxxk != 5) throw new ArgumentException(nameof(value));
            data = value;
            initialized = true;
        }

        public bool uoupu => initialized;

        public dzieq<byte> zqgit => data;

        public void nneyf()
        {
            if (!uoupu) ywjvt.yavjm<irmfi>();
        }

        public static implicit operator dzieq<byte>(
            irmfi AeadAdditionalData)
        {
            // Converting a default instance reaches ywjvt.yavjm before zqgit is read.
            AeadAdditionalData.nneyf();
            return AeadAdditionalData.zqgit;
        }

        public bool Equals(
            irmfi other)
        {
            return data.Equals(other.data);
        }

        public override bool Equals(
            object obj)
        {
            if (!ReferenceEquals(null, obj)) return (obj is irmfi) && Equals((irmfi)obj);
            return false;
        }

        public override int GetHashCode()
        {
            return data.GetHashCode() * 397;
        }
    }
}
