using System;
using System.Collections;
using System.Collections.Generic;

namespace draralor
{
    /// <summary>
    /// Sequence helpers.
    /// </summary>
    internal static class ssrqg
    {
        /// <summary>The item followed by the sequence.</summary>
        public static IEnumerable<T> bvazg<T>(IEnumerable<T> source, T item)
        {
            yield return item;
            foreach (T x in source)
                yield return x;
        }

        /// <summary>Runs the action on each item.</summary>
        public static void jfciu<T>(IEnumerable<T> source, Action<T> action)
        {
            foreach (T x in source)
                action(x);
        }

        /// <summary>Yields the items, running the action on each as it passes.</summary>
        public static IEnumerable<T> forbw<T>(IEnumerable<T> source, Action<T> action)
        {
            foreach (T x in source)
            {
                action(x);
                yield return x;
            }
        }

        /// <summary>The items of a non-generic sequence, cast to T.</summary>
        public static IEnumerable<T> paajz<T>(IEnumerable source)
        {
            foreach (object x in source)
                yield return (T)x;
        }
    }
}
