using System;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// Lifts stateless node functions into the stateful form the transform nodes take (state typed
    /// as object and passed through unchanged).
    /// </summary>
    internal static class honfi
    {
        public static Func<TInput, object, Task<idwis<object, TOutput>>> ajzfb<TInput, TOutput>(Func<TInput, Task<TOutput>> func)
        {
            return async (input, state) => ltdpr.ixvpb(state, await func(input).ConfigureAwait(false));
        }

        public static Func<TInput, object, idwis<object, TOutput>> xwntp<TInput, TOutput>(Func<TInput, TOutput> func)
        {
            return (input, state) => ltdpr.ixvpb(state, func(input));
        }
    }
}
