using System;
using System.Collections.Generic;

namespace draralor
{
    /// <summary>
    /// An optional value: either none (pmvke) or one value.
    /// </summary>
    internal sealed class deqwe<T>
    {
        /// <summary>No value.</summary>
        public static readonly deqwe<T> pmvke = new deqwe<T>();

        private readonly bool hasValue;
        private readonly T value;

        /// <summary>Creates an empty instance (no value).</summary>
        public deqwe()
        {
        }

        internal deqwe(T value)
        {
            this.value = value;
            this.hasValue = true;
        }

        /// <summary>Whether there is a value.</summary>
        public bool xtkrj
        {
            get { return hasValue; }
        }

        /// <summary>Whether there is no value.</summary>
        public bool gdtyz
        {
            get { return !hasValue; }
        }

        /// <summary>The value; throws when there is none.</summary>
        public T rfcmq()
        {
            if (!hasValue)
                throw new InvalidOperationException("The optional value is empty.");
            return value;
        }

        /// <summary>The value, or the given default when there is none.</summary>
        public T guwmf(T defaultValue)
        {
            return hasValue ? value : defaultValue;
        }

        /// <summary>This instance when it has a value, otherwise the other one.</summary>
        public deqwe<T> fdnal(deqwe<T> other)
        {
            return hasValue ? this : other;
        }

        public TResult odmne<TResult>(Func<T, TResult> some, Func<TResult> none)
        {
            return hasValue ? some(value) : none();
        }

        public void mgrpv(Action<T> some, Action none)
        {
            if (hasValue)
                some(value);
            else
                none();
        }

        /// <summary>The value as a sequence of zero or one item.</summary>
        public IEnumerable<T> qawxj()
        {
            if (hasValue)
                yield return value;
        }

        /// <summary>Whether both are empty, or both hold equal values.</summary>
        public bool dfiks(deqwe<T> other)
        {
            if (other == null || hasValue != other.hasValue)
                return false;
            return !hasValue || EqualityComparer<T>.Default.Equals(value, other.value);
        }

        public override bool Equals(object obj)
        {
            return dfiks(obj as deqwe<T>);
        }

        public override int GetHashCode()
        {
            return hasValue && value != null ? value.GetHashCode() : 0;
        }

        public static implicit operator deqwe<T>(T value)
        {
            return value == null ? pmvke : new deqwe<T>(value);
        }

        public override string ToString()
        {
            return hasValue ? "Some(" + value + ")" : "None";
        }
    }
}
