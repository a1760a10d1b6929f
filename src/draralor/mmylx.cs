/*
 * A result type that holds either a value of T or an hcgfj error, told apart by _isError.
 * Instances come from the two constructors or from implicit conversions from T, hcgfj and
 * knojd<hcgfj, T>. pugoo and Switch branch on the side, and the conversion back to knojd goes
 * through pugoo. Reading otyfh or iausw on the wrong side throws, while Equals, GetHashCode and
 * ToString work on either side.
 */
using System;
using System.Collections.Generic;

namespace draralor
{
    internal struct mmylx<T> : IEquatable<mmylx<T>>
    {
        private const string UninitializedMessage = "Detected use of the uninitialized instance of the Tls13result.";

        private const string ValueFormat = "Value - {0}";

        private const string ErrorFormat = "Error - {0}";

        private const string NoValueMessage = "Tls13Result does not have value.";

        private const string NoErrorMessage = "Tls13Result does not have error.";


        [Rebex.Utils.ReadOnlyField]
        private T _value;

        [Rebex.Utils.ReadOnlyField]
        private hcgfj _error;

        /// <summary>
        /// A default-initialized instance has _isError false, so it reads as a value result holding
        /// default(T).
        /// </summary>
        [Rebex.Utils.ReadOnlyField]
        private bool _isError;


        // constructor

        public mmylx(hcgfj error)
            :
            this()
        {
            // A result built as an error must have an error object, so Error never returns null
            // when nzijp is true.
            if (error == null)
                throw new ArgumentNullException("error");

            _error = error;
            _isError = true;
        }

        public mmylx(T value)
            :
            this()
        {
            _value = value;
            _isError = false;
        }

        // common methods

        public T otyfh
        {
            get
            {
                // Reading the wrong side throws instead of returning a default, so callers check
                // qmtpb or nzijp first, or use Match or Switch.
                if (!qmtpb)
                    throw new InvalidOperationException(NoValueMessage);

                return _value;
            }
        }

        public hcgfj iausw
        {
            get
            {
                if (!nzijp)
                    throw new InvalidOperationException(NoErrorMessage);

                return _error;
            }
        }

        public bool nzijp
        {
            get { return _isError; }
        }

        public bool qmtpb
        {
            get { return !_isError; }
        }

        /// <summary>
        /// Checks both delegates for null even though only one runs, then calls exactly the one
        /// chosen by qmtpb and returns its result.
        /// </summary>
        public TResult pugoo<TResult>(Func<hcgfj, TResult> errorFunc, Func<T, TResult> valueFunc)
        {
            if (errorFunc == null)
                throw new ArgumentNullException("errorFunc");
            if (valueFunc == null)
                throw new ArgumentNullException("valueFunc");

            return
                qmtpb
                    ?
                    valueFunc(otyfh)
                    :
                    errorFunc(iausw);
        }

        public void Switch(Action<hcgfj> errorAction, Action<T> valueAction)
        {
            if (errorAction == null)
                throw new ArgumentNullException("errorAction");
            if (valueAction == null)
                throw new ArgumentNullException("valueAction");

            if (qmtpb)
                valueAction(otyfh);
            else
                errorAction(iausw);
        }

        // operator overloading

        public static implicit operator mmylx<T>(hcgfj error)
        {
            // A null hcgfj reaches the error constructor and throws ArgumentNullException instead
            // of producing a result.
            return new mmylx<T>(error);
        }

        public static implicit operator mmylx<T>(T result)
        {
            return new mmylx<T>(result);
        }

        public static implicit operator mmylx<T>(knojd<hcgfj, T> either)
        {
            if (either == null)
                throw new ArgumentNullException("either");

            // The first delegate receives the hcgfj side and becomes an error result; the second
            // receives the value and goes through the T conversion above.
            return
                either.tjvix(error => new mmylx<T>(error), value => (mmylx<T>)value);
        }

        public static implicit operator knojd<hcgfj, T>(mmylx<T> tls13Result)
        {
            return
                tls13Result.pugoo(error => new knojd<hcgfj, T>(error),
                    value => (knojd<hcgfj, T>)value);
        }

        // Equals, GetHashCode, ToString

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            // For a struct, the exact type check also rejects a boxed mmylx of a different T.
            if (obj.GetType() != GetType())
                return false;

            return Equals((mmylx<T>)obj);
        }

        /// <summary>
        /// An error result never equals a value result; two errors compare their error fields, two
        /// values their value fields.
        /// </summary>
        public bool Equals(mmylx<T> other)
        {
            // other.qmtpb is read only after both _isError fields are known to match, so it
            // selects the same side for both instances.
            return
                _isError == other._isError &&
                (!other.qmtpb
                    ?
                    Equals(_error, other._error)
                    :
                    EqualityComparer<T>.Default.Equals(_value, other._value));
        }

        public override int GetHashCode()
        {
            // Both fields are hashed whatever the side: an error result has default(T) in _value
            // and a value result has a null _error, which adds 0. For T int, value 3 hashes to 3 *
            // 397 ^ 0 = 1191.
            return
                (EqualityComparer<T>.Default.GetHashCode(_value)
                 *
                 397)
                ^
                ((_error != null)
                    ?
                    _error.GetHashCode()
                    :
                    0);
        }

        public static bool operator ==(mmylx<T> left, mmylx<T> right)
        {
            // Inside the struct, Equals(left, right) resolves to the static object.Equals, which
            // boxes both operands and calls the Equals(object) override above.
            return Equals(left, right);
        }

        public static bool operator !=(mmylx<T> left, mmylx<T> right)
        {
            return !Equals(left, right);
        }

        public override string ToString()
        {
            // Goes through pugoo, so it never throws on either side; it hands the error object or
            // the value to licmh.cubxy with ErrorFormat or ValueFormat.
            return
                pugoo(
                    error => licmh.cubxy(ErrorFormat,
                        new object[] { error }),
                    value => licmh.cubxy(ValueFormat,
                        new object[] { value }));
        }
    }
}
