/*
 * Wraps a byte buffer as an IV whose length equals the ojdzc size's qwowy, in the same shape as
 * the key wrapper ayuop. A default(weyou) has cmrmn false. The implicit conversion to dzieq<byte>
 * calls nfgfi first, so such a value goes to ywjvt.yavjm instead of yielding bytes.
 */
using System;
using Rebex.Utils;

namespace draralor
{
    internal struct weyou : IEquatable<weyou>
    {
        [ReadOnlyField]
        private dzieq<byte> value;

        [ReadOnlyField]
        private readonly ojdzc size;

        [ReadOnlyField]
        private bool initialized;

        public bool cmrmn => initialized;

        public dzieq<byte> iryeu => value;

        public ojdzc htuyu => size;

        /// <summary>
        /// This constructor is the only place that sets cmrmn to true.
        /// </summary>
        public weyou(dzieq<byte> ivValue, ojdzc size)
        {
            int ivLength = ivValue.pgxxk;
            int expectedLength = size.qwowy;
            if (ivLength != expectedLength)
            {
                throw new ArgumentException("key");
            }
            value = ivValue;
            this.size = size;
            initialized = true;
        }

        public void nfgfi()
        {
            if (!cmrmn)
            {
                ywjvt.yavjm<weyou>();
            }
        }

        public static implicit operator dzieq<byte>(weyou iv)
        {
            iv.nfgfi();
            return iv.iryeu;
        }

        public bool Equals(weyou other)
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
            return obj is weyou && Equals((weyou)obj);
        }

        /// <summary>
        /// The hash multiplies the buffer hash by 397 and XORs in the size hash, covering the same
        /// two fields Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return value.GetHashCode() * 397 ^ size.GetHashCode();
        }
    }
}
