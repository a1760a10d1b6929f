using System;
using System.Threading;
using System.Threading.Tasks;

namespace draralor
{
    internal static partial class fuiat
    {
        /// <summary>
        /// Node wrapping either an async or a sync stateful transform; exactly one delegate field is
        /// set, and IsTransformFuncAsync tells the base which of TransformAsync or Transform it may
        /// call.
        /// </summary>
        private sealed class FuncNode<TInput, TOutput, TState> : iqsic<TInput, TOutput, TState>
        {
            private readonly Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> asyncTransformFunc;
            private readonly Func<TInput, TState, eyypu, idwis<TState, TOutput>> transformFunc;
            private readonly bool transformFuncIsAsync;

            public FuncNode(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> transformFunc,
                uajbq dataFlowNodeSettings, params vbnbz<TOutput>[] nextNodes)
                : this(transformFunc, dataFlowNodeSettings, efixg.bns<TInput>.gmoyl, nextNodes)
            {
            }

            /// <summary>
            /// The base constructor runs before these checks, so it receives canAcceptInput before it
            /// is null-checked here.
            /// </summary>
            public FuncNode(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> transformFunc,
                uajbq dataFlowNodeSettings, Func<TInput, eyypu, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
                : base(canAcceptInput, dataFlowNodeSettings)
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
                Link(nextNodes);
            }

            public FuncNode(Func<TInput, TState, eyypu, idwis<TState, TOutput>> transformFunc,
                uajbq dataFlowNodeSettings, Func<TInput, eyypu, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
                : base(canAcceptInput, dataFlowNodeSettings)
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
                Link(nextNodes);
            }

            /// <summary>A transform that does not read the flow context.</summary>
            public FuncNode(Func<TInput, TState, Task<idwis<TState, TOutput>>> transformFunc,
                uajbq dataFlowNodeSettings, params vbnbz<TOutput>[] nextNodes)
                : this(WithoutContext(transformFunc), dataFlowNodeSettings, nextNodes)
            {
            }

            public FuncNode(Func<TInput, TState, Task<idwis<TState, TOutput>>> transformFunc,
                uajbq dataFlowNodeSettings, Func<TInput, eyypu, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
                : this(WithoutContext(transformFunc), dataFlowNodeSettings, canAcceptInput, nextNodes)
            {
            }

            public FuncNode(Func<TInput, TState, Task<idwis<TState, TOutput>>> transformFunc,
                uajbq dataFlowNodeSettings, Func<TInput, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
                : this(WithoutContext(transformFunc), dataFlowNodeSettings, WithoutContext(canAcceptInput), nextNodes)
            {
            }

            public FuncNode(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> transformFunc,
                uajbq dataFlowNodeSettings, Func<TInput, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
                : this(transformFunc, dataFlowNodeSettings, WithoutContext(canAcceptInput), nextNodes)
            {
            }

            private void Link(vbnbz<TOutput>[] nextNodes)
            {
                foreach (vbnbz<TOutput> next in nextNodes)
                {
                    hlgcm(next);
                }
            }

            protected override bool dfpgd => transformFuncIsAsync;

            protected override async Task<idwis<TState, TOutput>> tmyrn(rhfet<TInput> input, TState state)
            {
                // Each input carries its own token, so cancellation is per item rather than per node.
                var output = await asyncTransformFunc(input.rfiou, state, input.nzznc).ConfigureAwait(false);
                return output;
            }

            protected override idwis<TState, TOutput> xmejm(rhfet<TInput> input, TState state)
            {
                return transformFunc(input.rfiou, state, input.nzznc);
            }
        }
    }
}
