using System;

namespace draralor
{
    /// <summary>
    /// Input filters for dataflow nodes.
    /// </summary>
    internal static class efixg
    {
        /// <summary>
        /// The filter that accepts every input.
        /// </summary>
        internal static class bns<T>
        {
            public static readonly Func<T, eyypu, bool> gmoyl = (input, context) => true;
        }
    }
}
