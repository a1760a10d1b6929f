/*
 * Wraps an int size as a comparable value type. Equality and hashing use only the number, and the
 * implicit int conversion lets it be compared directly with plain integers.
 */
using System;

namespace draralor
{
    internal struct rkfqv : IEquatable<rkfqv>
    {
        private int innerValue;

        /// <summary>
        /// Calling : this() zeroes the struct first, so the field is assigned before the yinht
        /// setter runs; default(rkfqv) holds 0.
        /// </summary>
        public rkfqv(
            int value)
            : this()
        {
            yinht = value;
        }

        public int yinht
        {
            get => innerValue;
            private set => innerValue = value;
        }

        public static implicit operator int(
            rkfqv @this)
        {
            return @this.yinht;
        }

        public bool Equals(
            rkfqv other)
        {
            return yinht == other.yinht;
        }

        public override bool Equals(
            object obj)
        {
            if (!ReferenceEquals(null, obj)) return (obj is rkfqv) && Equals((rkfqv)obj);
            return false;
        }

        public override int GetHashCode()
        {
            return yinht;
        }
    }
}
