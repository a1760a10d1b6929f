/*
 * Wraps context bytes with a validity flag and converts implicitly to dzieq<byte>. The constructor
 * accepts any context, even one whose hgfpu is set, and sets lpjbk. A default(nkjey) therefore
 * keeps lpjbk false, and converting it calls ywjvt.yavjm<nkjey>() first. Equality and hashing look
 * at the context bytes alone.
 */
namespace draralor
{
    using System;

    internal struct nkjey : IEquatable<nkjey>
    {
        [Rebex.Utils.ReadOnlyField]
        private dzieq<byte> contextBytes;

        [Rebex.Utils.ReadOnlyField]
        private bool isValid;

        public bool lpjbk
        {
            get
            {
                return isValid;
            }
        }

        public dzieq<byte> iaies
        {
            get
            {
                return contextBytes;
            }
        }

        public nkjey(dzieq<byte> context)
        {
            this = default(nkjey);
            // There is no check on context here, whereas ciqvx rejects input whose hgfpu is set.
            contextBytes = context;
            isValid = true;
        }

        public bool Equals(nkjey other)
        {
            return iaies.Equals(other.iaies);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is nkjey && Equals((nkjey)obj);
        }

        public override int GetHashCode()
        {
            return iaies.GetHashCode();
        }

        public static implicit operator dzieq<byte>(nkjey context)
        {
            // Only a value that was never built through the constructor reaches yavjm here.
            if (!context.lpjbk)
            {
                ywjvt.yavjm<nkjey>();
            }

            return context.iaies;
        }
    }
}
