using System;
using System.Threading;

namespace Infrastructure.DataFlow
{
    /// <summary>
    /// Factory helpers for nodes whose delegates run synchronously; every overload here uses a
    /// canAcceptInput filter that takes a cancellation token.
    /// </summary>
    internal static class SyncNodes
    {
        public static IDataflowNode<TInput, NoOutput> CreateAction<TInput>(Action<TInput, CancellationToken> transformFunc, DataFlowNodeSettings dataFlowNodeSettings, Func<TInput, CancellationToken, bool> canAcceptInput)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, canAcceptInput);
        }

        public static IDataflowNode<TInput, NoOutput> CreateAction<TInput>(Action<TInput, CancellationToken> transformFunc, DataFlowNodeSettings dataFlowNodeSettings)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, InputFilters.AcceptAll<TInput>.Predicate);
        }

        /// <summary>
        /// The wrapper drops the token, so the delegate cannot observe cancellation; the inline
        /// filter accepts every item.
        /// </summary>
        public static IDataflowNode<TInput, NoOutput> CreateAction<TInput>(Action<TInput> transformWithoutCancellation)
        {
            void WrappedTransform(TInput input, CancellationToken cancellationToken)
            {
                transformWithoutCancellation(input);
            }

            return new ActionNode<TInput>(WrappedTransform, DataFlowNodeSettings.Default, (_, __) => true);
        }

        public static IDataflowNode<TInput, NoOutput> CreateAction<TInput>(Action<TInput, CancellationToken> transformFunc)
        {
            return new ActionNode<TInput>(transformFunc, DataFlowNodeSettings.Default, InputFilters.AcceptAll<TInput>.Predicate);
        }

        public static IDataflowNode<TInput, TOutput> CreateTransform<TInput, TOutput, TState>(Func<TInput, TState, CancellationToken, Tuple<TState, TOutput>> transformFunc, Func<TInput, CancellationToken, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
        {
            return new TransformNode<TInput, TOutput, TState>(transformFunc, DataFlowNodeSettings.Default, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// The delegate never sees the incoming state; the state it returns becomes the next state,
        /// so it must return one each call.
        /// </summary>
        public static IDataflowNode<TInput, TOutput> CreateTransform<TInput, TOutput, TState>(Func<TInput, Tuple<TState, TOutput>> transformWithoutCancellationAndStateInput, Func<TInput, CancellationToken, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
        {
            Tuple<TState, TOutput> WrappedTransformFunc(TInput input, TState state, CancellationToken cancellationToken)
            {
                return transformWithoutCancellationAndStateInput(input);
            }

            return new TransformNode<TInput, TOutput, TState>(WrappedTransformFunc, DataFlowNodeSettings.Default, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// The incoming state is passed through unchanged, so the state stays at whatever value the
        /// node started with.
        /// </summary>
        public static IDataflowNode<TInput, TOutput> CreateTransform<TInput, TOutput, TState>(Func<TInput, TOutput> transformWithoutCancellationAndState, DataFlowNodeSettings dataFlowNodeSettings, Func<TInput, CancellationToken, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
        {
            Tuple<TState, TOutput> WrappedTransformFunc(TInput input, TState state, CancellationToken cancellationToken)
            {
                var output = transformWithoutCancellationAndState(input);
                return Tuple.Create(state, output);
            }

            return new TransformNode<TInput, TOutput, TState>(WrappedTransformFunc, dataFlowNodeSettings, canAcceptInput, nextNodes);
        }
    }
}
