/*
 * Wraps a byte buffer as a key whose length has been checked against a dhmjx size, so later code
 * can rely on the two agreeing. The initialized flag tells a constructed value apart from
 * default(ayuop). The implicit conversion to dzieq<byte> calls ocsbk first, so a default instance
 * goes to ywjvt.yavjm instead of passing on an empty key.
 */
using System;
using Rebex.Utils;

namespace draralor
{
    internal struct ayuop : IEquatable<ayuop>
    {
        [ReadOnlyField]
        private dzieq<byte> value;

        [ReadOnlyField]
        private readonly dhmjx size;

        [ReadOnlyField]
        private bool initialized;

        public bool rrowr => initialized;

        public dzieq<byte> bzace => value;

        public dhmjx tmgad => size;

        public ayuop(dzieq<byte> key, dhmjx keySize)
        {
            // The buffer length must equal keySize.vvlrq exactly. For example, a size reporting 32
            // rejects a 16-byte buffer with ArgumentException.
            int keyLength = key.pgxxk;
            int expectedLength = keySize.vvlrq;
            if (keyLength != expectedLength)
            {
                throw new ArgumentException("key");
            }
            value = key;
            size = keySize;
            initialized = true;
        }

        public void ocsbk()
        {
            if (!rrowr)
            {
                ywjvt.yavjm<ayuop>();
            }
        }

        public static implicit operator dzieq<byte>(ayuop key)
        {
            key.ocsbk();
            return key.bzace;
        }

        /// <summary>
        /// Equality compares the buffer first and the size second. The initialized flag is not
        /// compared.
        /// </summary>
        public bool Equals(ayuop other)
        {
            if (!value.Equals(other.value))
            {
                return false;
            }
            return size.Equals(other.size);
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is ayuop && Equals((ayuop)obj);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode() * 397 ^ size.GetHashCode();
        }
    }
}
