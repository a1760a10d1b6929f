using System;
using System.Threading;

namespace draralor
{
    /// <summary>
    /// A pooled resource: disposing it hands the value back to its pool, once.
    /// </summary>
    internal sealed class jlbfq<T> : IDisposable
    {
        private readonly T value;
        private Action<T> release;

        public jlbfq(T value, Action<T> release)
        {
            this.value = value;
            this.release = release;
        }

        public T Value
        {
            get { return value; }
        }

        public void Dispose()
        {
            Action<T> action = Interlocked.Exchange(ref release, null);
            if (action != null)
                action(value);
        }
    }
}
