/*
 * Sequence helpers that prepend or append one value, cast an untyped sequence, run an action on
 * each item either at once or lazily during enumeration, and log each item through an ILogWriter.
 * Most public methods check arguments immediately and then return a private iterator, so null
 * inputs fail at call time while the real work waits until the result is enumerated. LogItems is
 * built on forbw, so its logging also happens only as items are consumed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace draralor
{
    /// <summary>
    /// Extension methods.
    /// </summary>
    static class ssrqg
    {
        /// <summary>
        /// Prepend a value at the start of a sequence (and return a new sequence).
        /// </summary>
        /// <typeparam name="T">
        /// Item type.
        /// </typeparam>
        /// <param name="values">
        /// The current sequence.
        /// </param>
        /// <param name="value">
        /// Value to prepend to front of <paramref name="values"/>.
        /// </param>
        /// <returns>
        /// A new sequence.
        /// </returns>
        public static IEnumerable<T> bvazg<T>(this IEnumerable<T> values, T value)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // The split into a separate iterator matters: code inside an iterator method would not
            // run until the first MoveNext, delaying the null check.
            return PrependIterator<T>(values, value);
        }

        /// <summary>
        /// Unlike the other helpers, this method is itself an iterator, so its null check runs only
        /// when enumeration starts, not when it is called.
        /// </summary>
        public static IEnumerable<TReturn> paajz<TReturn>(this IEnumerable enumerable)
        {
            if (enumerable == null)
            {
                throw new ArgumentNullException("source");
            }

            // The foreach casts each item to TReturn; an item of another type throws
            // InvalidCastException partway through enumeration.
            foreach (TReturn item in enumerable)
            {
                yield return item;
            }
        }

        public static IEnumerable<T> Append<T>(this IEnumerable<T> source, T value)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            return AppendIterator<T>(source, value);
        }

        public static IEnumerable<T> LogItems<T>(this IEnumerable<T> source, Rebex.ILogWriter logWriter)
        {
            return LogItems<T>(source, logWriter, string.Empty);
        }

        public static IEnumerable<T> LogItems<T>(this IEnumerable<T> source, Rebex.ILogWriter logWriter, string prefix)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (logWriter == null)
            {
                throw new ArgumentNullException("logWriter");
            }

            // A null prefix is treated as empty, so each message is just the item's string form.
            if (prefix == null)
            {
                prefix = string.Empty;
            }

            // Nothing is logged until the returned sequence is enumerated, and enumerating it
            // twice logs every item twice.
            return source.forbw(delegate(T item)
            {
                string message = prefix + item;
                logWriter.Write(Rebex.LogLevel.Info, typeof(ssrqg), -1, "LINQEXTENSIONS", message);
            });
        }

        public static void jfciu<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // Unlike forbw, this runs the action on every item right away and returns nothing.
            ForEachCore<TSource>(source, action);
        }

        public static IEnumerable<TSource> forbw<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            return DoIterator<TSource>(source, action);
        }

        /// <summary>
        /// For source [1, 2] and value 3 this yields 1, 2, 3.
        /// </summary>
        static IEnumerable<T> AppendIterator<T>(IEnumerable<T> source, T value)
        {
            foreach (var item in source)
            {
                yield return item;
            }

            yield return value;
        }

        static IEnumerable<TSource> DoIterator<TSource>(IEnumerable<TSource> source, Action<TSource> action)
        {
            foreach (TSource item in source)
            {
                // The action runs before the item reaches the consumer, and it runs again on each
                // new enumeration.
                action(item);
                yield return item;
            }
        }

        static void ForEachCore<TSource>(IEnumerable<TSource> source, Action<TSource> action)
        {
            using (IEnumerator<TSource> enumerator = source.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TSource item = enumerator.Current;
                    action(item);
                }
            }
        }

        /// <summary>
        /// For values [2, 3] and value 1 this yields 1, 2, 3.
        /// </summary>
        static IEnumerable<T> PrependIterator<T>(IEnumerable<T> values, T value)
        {
            yield return value;

            foreach (var item in values)
            {
                yield return item;
            }
        }
    }
}
