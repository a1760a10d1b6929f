using System;
using System.Threading;
using System.Threading.Tasks;

namespace Infrastructure.DataFlow
{
    /// <summary>
    /// Node wrapping either an async or a sync stateful transform; exactly one delegate field is
    /// set, and IsTransformFuncAsync tells the base which of TransformAsync or Transform it may
    /// call.
    /// </summary>
    internal class TransformNode<TInput, TOutput, TState> : TransformNodeBase<TInput, TOutput, TState>
    {
        private readonly Func<TInput, TState, CancellationToken, Task<Tuple<TState, TOutput>>> asyncTransformFunc;
        private readonly Func<TInput, TState, CancellationToken, Tuple<TState, TOutput>> transformFunc;
        private readonly bool transformFuncIsAsync;

        public TransformNode(Func<TInput, TState, CancellationToken, Task<Tuple<TState, TOutput>>> transformFunc,
            DataFlowNodeSettings dataFlowNodeSettings, params IDataflowTarget<TOutput>[] nextNodes)
            : this(transformFunc, dataFlowNodeSettings, InputFilters.AcceptAll<TInput>.Predicate, nextNodes)
        {
        }

        /// <summary>
        /// The base constructor runs before these checks, so it receives canAcceptInput before it
        /// is null-checked here.
        /// </summary>
        public TransformNode(Func<TInput, TState, CancellationToken, Task<Tuple<TState, TOutput>>> transformFunc,
            DataFlowNodeSettings dataFlowNodeSettings, Func<TInput, CancellationToken, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
            : base(canAcceptInput, dataFlowNodeSettings, nextNodes)
        {
            if (transformFunc == null)
            {
                throw new ArgumentNullException(nameof(transformFunc));
            }
            if (canAcceptInput == null)
            {
                throw new ArgumentNullException(nameof(canAcceptInput));
            }

            asyncTransformFunc = transformFunc;
            // Set together with asyncTransformFunc; transformFunc stays null, so Transform must
            // not be called on this instance.
            transformFuncIsAsync = true;
        }

        public TransformNode(Func<TInput, TState, CancellationToken, Tuple<TState, TOutput>> transformFunc,
            DataFlowNodeSettings dataFlowNodeSettings, Func<TInput, CancellationToken, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
            : base(canAcceptInput, dataFlowNodeSettings, nextNodes)
        {
            if (transformFunc == null)
            {
                throw new ArgumentNullException(nameof(transformFunc));
            }
            if (canAcceptInput == null)
            {
                throw new ArgumentNullException(nameof(canAcceptInput));
            }

            this.transformFunc = transformFunc;
            // asyncTransformFunc stays null here, so TransformAsync must not be called on this
            // instance.
            transformFuncIsAsync = false;
        }

        protected override bool IsTransformFuncAsync => transformFuncIsAsync;

        protected override async Task<Tuple<TState, TOutput>> TransformAsync(NodeInput<TInput> input, TState state)
        {
            // Each input carries its own token, so cancellation is per item rather than per node.
            var output = await asyncTransformFunc(input.Data, state, input.CancellationToken).ConfigureAwait(false);
            return output;
        }

        protected override Tuple<TState, TOutput> Transform(NodeInput<TInput> input, TState state)
        {
            return transformFunc(input.Data, state, input.CancellationToken);
        }
    }

}
