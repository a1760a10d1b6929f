/*
 * Wraps input key material for aqpix.sekel and converts implicitly to dzieq<byte>. The constructor
 * rejects bytes whose hgfpu is set and then sets the valid flag, so only default(ciqvx) has mouli
 * false. Equality and hashing look at the key bytes alone.
 */
namespace draralor
{
    using System;
    using Rebex.Utils;

    internal struct ciqvx : IEquatable<ciqvx>
    {
        [ReadOnlyField]
        private bool isValid;

        [ReadOnlyField]
        private dzieq<byte> keyBytes;

        public bool mouli
        {
            get
            {
                return isValid;
            }
        }

        public dzieq<byte> zjirj
        {
            get
            {
                return keyBytes;
            }
        }

        public ciqvx(dzieq<byte> key)
        {
            // All fields are cleared first, and isValid becomes true only after the key check has
            // passed.
            this = default(ciqvx);
            if (key.hgfpu)
            {
                throw new ArgumentNullException("key");
            }

            keyBytes = key;
            isValid = true;
        }

        public bool Equals(ciqvx other)
        {
            return zjirj.Equals(other.zjirj);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is ciqvx && Equals((ciqvx)obj);
        }

        public override int GetHashCode()
        {
            return zjirj.GetHashCode();
        }

        /// <summary>
        /// Unlike the conversion in nkjey, this one does not test mouli, so a default value
        /// converts to its default key bytes.
        /// </summary>
        public static implicit operator dzieq<byte>(ciqvx ikm)
        {
            return ikm.zjirj;
        }
    }
}
