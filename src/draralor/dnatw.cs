using System;

namespace draralor
{
    /// <summary>
    /// Query operators on optional values.
    /// </summary>
    internal static class dnatw
    {
        /// <summary>Select: maps the value, if any.</summary>
        public static deqwe<TResult> ymxeh<T, TResult>(this deqwe<T> source, Func<T, TResult> selector)
        {
            return source.xtkrj ? new deqwe<TResult>(selector(source.rfcmq())) : deqwe<TResult>.pmvke;
        }

        /// <summary>Bind: maps the value, if any, to another optional.</summary>
        public static deqwe<TResult> ednrx<T, TResult>(this deqwe<T> source, Func<T, deqwe<TResult>> selector)
        {
            return source.xtkrj ? selector(source.rfcmq()) : deqwe<TResult>.pmvke;
        }

        /// <summary>SelectMany: binds, then combines both values.</summary>
        public static deqwe<TResult> tpcir<T, TOther, TResult>(this deqwe<T> source, Func<T, deqwe<TOther>> selector, Func<T, TOther, TResult> resultSelector)
        {
            return source.ednrx(x => selector(x).ymxeh(y => resultSelector(x, y)));
        }

        /// <summary>Where: keeps the value only when it matches.</summary>
        public static deqwe<T> wduzs<T>(this deqwe<T> source, Func<T, bool> predicate)
        {
            return source.xtkrj && predicate(source.rfcmq()) ? source : deqwe<T>.pmvke;
        }

        /// <summary>Flattens a nested optional.</summary>
        public static deqwe<T> oafdh<T>(this deqwe<deqwe<T>> source)
        {
            return source.xtkrj ? source.rfcmq() : deqwe<T>.pmvke;
        }
    }
}
