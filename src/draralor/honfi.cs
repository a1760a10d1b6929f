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
    

        // Engine nodes (h-tls, fuiat): one line each.
        public static aykff<T, zhqce> iayze<T>(Func<T, eyypu, Task> action, uajbq settings, Func<T, eyypu, bool> filter) { return fuiat.AsyncAction(action, settings, filter); }
        public static aykff<TIn, TOut> pgpmp<TIn, TOut>(Func<aykff<TIn, TOut>> target) { return fuiat.Reference(target); }
        public static aykff<TIn, TOut> ytiff<TIn, TOut, TState>(Func<TIn, TState, eyypu, Task<idwis<TState, TOut>>> func, uajbq settings, params vbnbz<TOut>[] targets) { return fuiat.Transform(func, settings, targets); }
        public static aykff<TIn, TOut> svvua<TIn, TOut, TState>(Func<TIn, TState, eyypu, Task<idwis<TState, TOut>>> func, uajbq settings, Func<TIn, eyypu, bool> filter, params vbnbz<TOut>[] targets) { return fuiat.Transform(func, settings, filter, targets); }
    }
}
