using System;
using System.Threading;

namespace draralor
{
    /// <summary>
    /// Factory helpers for nodes whose delegates run synchronously; every overload here uses a
    /// canAcceptInput filter that takes a cancellation token.
    /// </summary>
    internal static partial class fuiat
    {
        public static aykff<TInput, zhqce> CreateAction<TInput>(Action<TInput, eyypu> transformFunc, uajbq dataFlowNodeSettings, Func<TInput, eyypu, bool> canAcceptInput)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, canAcceptInput);
        }

        public static aykff<TInput, zhqce> ysxxm<TInput>(Action<TInput, eyypu> transformFunc, uajbq dataFlowNodeSettings)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, efixg.bns<TInput>.gmoyl);
        }

        /// <summary>
        /// The wrapper drops the token, so the delegate cannot observe cancellation; the inline
        /// filter accepts every item.
        /// </summary>
        public static aykff<TInput, zhqce> CreateAction<TInput>(Action<TInput> transformWithoutCancellation)
        {
            void WrappedTransform(TInput input, eyypu cancellationToken)
            {
                transformWithoutCancellation(input);
            }

            return new ActionNode<TInput>(WrappedTransform, uajbq.Default, (_, __) => true);
        }

        public static aykff<TInput, zhqce> CreateAction<TInput>(Action<TInput, eyypu> transformFunc)
        {
            return new ActionNode<TInput>(transformFunc, uajbq.Default, efixg.bns<TInput>.gmoyl);
        }

        public static aykff<TInput, TOutput> CreateTransform<TInput, TOutput, TState>(Func<TInput, TState, eyypu, idwis<TState, TOutput>> transformFunc, Func<TInput, eyypu, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
        {
            return new FuncNode<TInput, TOutput, TState>(transformFunc, uajbq.Default, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// The delegate never sees the incoming state; the state it returns becomes the next state,
        /// so it must return one each call.
        /// </summary>
        public static aykff<TInput, TOutput> CreateTransform<TInput, TOutput, TState>(Func<TInput, idwis<TState, TOutput>> transformWithoutCancellationAndStateInput, Func<TInput, eyypu, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
        {
            idwis<TState, TOutput> WrappedTransformFunc(TInput input, TState state, eyypu cancellationToken)
            {
                return transformWithoutCancellationAndStateInput(input);
            }

            return new FuncNode<TInput, TOutput, TState>(WrappedTransformFunc, uajbq.Default, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// The incoming state is passed through unchanged, so the state stays at whatever value the
        /// node started with.
        /// </summary>
        public static aykff<TInput, TOutput> CreateTransform<TInput, TOutput, TState>(Func<TInput, TOutput> transformWithoutCancellationAndState, uajbq dataFlowNodeSettings, Func<TInput, eyypu, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
        {
            idwis<TState, TOutput> WrappedTransformFunc(TInput input, TState state, eyypu cancellationToken)
            {
                var output = transformWithoutCancellationAndState(input);
                return ltdpr.ixvpb(state, output);
            }

            return new FuncNode<TInput, TOutput, TState>(WrappedTransformFunc, dataFlowNodeSettings, canAcceptInput, nextNodes);
        }
    }
}
