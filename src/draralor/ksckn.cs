using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// The completion helpers HelperCompletionStrategy forwards to: each sets the outcome of the
    /// completion source.
    /// </summary>
    internal static class ksckn
    {
        public static bool fivfi<T>(TaskCompletionSource<T> source, T value) { return source.TrySetResult(value); }

        public static void bieik<T>(TaskCompletionSource<T> source, T value) { source.SetResult(value); }

        public static bool ehvnl<T>(TaskCompletionSource<T> source, IEnumerable<Exception> exceptions) { return source.TrySetException(exceptions); }

        public static bool akbvk<T>(TaskCompletionSource<T> source, Exception exception) { return source.TrySetException(exception); }

        public static void hguhz<T>(TaskCompletionSource<T> source, IEnumerable<Exception> exceptions) { source.SetException(exceptions); }

        public static void ullgc<T>(TaskCompletionSource<T> source, Exception exception) { source.SetException(exception); }

        public static void wkfjf<T>(TaskCompletionSource<T> source) { source.SetCanceled(); }

        public static bool bohnh<T>(TaskCompletionSource<T> source) { return source.TrySetCanceled(); }
    }
}
