using System;
using System.Buffers;

namespace draralor
{
    /// <summary>
    /// A pool of arrays (on System.Buffers.ArrayPool): iqays rents, vurjf returns.
    /// </summary>
    internal sealed class asurg<T>
    {
        /// <summary>The shared pool.</summary>
        public static readonly asurg<T> otxvx = new asurg<T>();

        /// <summary>An array of at least the given length; it may be longer.</summary>
        public T[] iqays(int minimumLength)
        {
            return ArrayPool<T>.Shared.Rent(minimumLength);
        }

        /// <summary>Hands an array back; one that did not come from the pool is left to the collector.</summary>
        public void vurjf(T[] array)
        {
            try
            {
                ArrayPool<T>.Shared.Return(array);
            }
            catch (ArgumentException)
            {
            }
        }
    }
}
