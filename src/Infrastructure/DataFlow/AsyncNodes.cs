using System;
using System.Threading;
using System.Threading.Tasks;

namespace Infrastructure.DataFlow
{
    /// <summary>
    /// Factory helpers that build pipeline nodes around async delegates; each overload without
    /// settings falls back to DataFlowNodeSettings.Default, which uses a FIFO blocking collection
    /// rather than the concurrent queue a freshly constructed DataFlowNodeSettings gets.
    /// </summary>
    internal static class AsyncNodes
    {
        /// <summary>
        /// Builds an action node whose delegate ignores cancellation and which has no input filter
        /// argument.
        /// </summary>
        public static IDataflowNode<TInput, NoOutput> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc, DataFlowNodeSettings dataFlowNodeSettings)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings);
        }

        /// <summary>
        /// Settings come before the filter here, unlike the other overloads; the filter receives
        /// the input and the cancellation token and decides whether the node takes that item.
        /// </summary>
        public static IDataflowNode<TInput, NoOutput> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc, Func<TInput, CancellationToken, bool> canAcceptInput, DataFlowNodeSettings dataFlowNodeSettings)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, canAcceptInput);
        }

        public static IDataflowNode<TInput, NoOutput> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc, DataFlowNodeSettings dataFlowNodeSettings, Func<TInput, bool> canAcceptInput)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, canAcceptInput);
        }

        public static IDataflowNode<TInput, NoOutput> CreateAsyncAction<TInput>(Func<TInput, CancellationToken, Task> transformFunc, DataFlowNodeSettings dataFlowNodeSettings)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings);
        }

        public static IDataflowNode<TInput, NoOutput> CreateAsyncAction<TInput>(Func<TInput, CancellationToken, Task> transformFunc, DataFlowNodeSettings dataFlowNodeSettings, Func<TInput, bool> canAcceptInput)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, canAcceptInput);
        }

        public static IDataflowNode<TInput, NoOutput> CreateAsyncAction<TInput>(Func<TInput, CancellationToken, Task> transformFunc, DataFlowNodeSettings dataFlowNodeSettings, Func<TInput, CancellationToken, bool> canAcceptInput)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, canAcceptInput);
        }

        public static IDataflowNode<TInput, NoOutput> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc, DataFlowNodeSettings dataFlowNodeSettings, Func<TInput, CancellationToken, bool> canAcceptInput)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, canAcceptInput);
        }

        /// <summary>
        /// Shorthand overloads from here on pass DataFlowNodeSettings.Default and otherwise forward
        /// to the matching overload above.
        /// </summary>
        public static IDataflowNode<TInput, NoOutput> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc)
        {
            return CreateAsyncAction(transformFunc, DataFlowNodeSettings.Default);
        }

        /// <summary>
        /// Forwards to the overload that takes the filter before the settings, so the argument
        /// order differs from its neighbours.
        /// </summary>
        public static IDataflowNode<TInput, NoOutput> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc, Func<TInput, CancellationToken, bool> canAcceptInput)
        {
            return CreateAsyncAction(transformFunc, canAcceptInput, DataFlowNodeSettings.Default);
        }

        public static IDataflowNode<TInput, NoOutput> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc, Func<TInput, bool> canAcceptInput)
        {
            return CreateAsyncAction(transformFunc, DataFlowNodeSettings.Default, canAcceptInput);
        }

        public static IDataflowNode<TInput, NoOutput> CreateAsyncAction<TInput>(Func<TInput, CancellationToken, Task> transformFunc)
        {
            return CreateAsyncAction(transformFunc, DataFlowNodeSettings.Default);
        }

        public static IDataflowNode<TInput, NoOutput> CreateAsyncAction<TInput>(Func<TInput, CancellationToken, Task> transformFunc, Func<TInput, bool> canAcceptInput)
        {
            return CreateAsyncAction(transformFunc, DataFlowNodeSettings.Default, canAcceptInput);
        }

        public static IDataflowNode<TInput, NoOutput> CreateAsyncAction<TInput>(Func<TInput, CancellationToken, Task> transformFunc, Func<TInput, CancellationToken, bool> canAcceptInput)
        {
            return CreateAsyncAction(transformFunc, DataFlowNodeSettings.Default, canAcceptInput);
        }

        /// <summary>
        /// Stateful transform: the delegate receives the current state and returns a tuple whose
        /// first item is the next state and whose second is the output sent to nextNodes.
        /// </summary>
        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, Task<Tuple<TState, TOutput>>> transformFunc, DataFlowNodeSettings dataFlowNodeSettings, params IDataflowTarget<TOutput>[] nextNodes)
        {
            return new TransformNode<TInput, TOutput, TState>(transformFunc, dataFlowNodeSettings, nextNodes);
        }

        /// <summary>
        /// Stateless variant: the delegate is wrapped so the node sees an object-typed state that
        /// is never read and always replaced by the same shared placeholder.
        /// </summary>
        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, DataFlowNodeSettings dataFlowNodeSettings, params IDataflowTarget<TOutput>[] nextNodes)
        {
            // Wrapping turns TState into object, so the call below resolves to the stateful
            // overload.
            var wrappedFunc = AsyncTransformNoState(transformFunc);
            return CreateAsyncTransform(wrappedFunc, dataFlowNodeSettings, nextNodes);
        }

        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, Task<Tuple<TState, TOutput>>> transformFunc, DataFlowNodeSettings dataFlowNodeSettings, Func<TInput, CancellationToken, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
        {
            return new TransformNode<TInput, TOutput, TState>(transformFunc, dataFlowNodeSettings, canAcceptInput, nextNodes);
        }

        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, Task<Tuple<TState, TOutput>>> transformFunc, DataFlowNodeSettings dataFlowNodeSettings, Func<TInput, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
        {
            return new TransformNode<TInput, TOutput, TState>(transformFunc, dataFlowNodeSettings, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// Overloads taking a CancellationToken in the delegate get the token that travels with
        /// each input item.
        /// </summary>
        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, CancellationToken, Task<Tuple<TState, TOutput>>> transformFunc, DataFlowNodeSettings dataFlowNodeSettings, params IDataflowTarget<TOutput>[] nextNodes)
        {
            return new TransformNode<TInput, TOutput, TState>(transformFunc, dataFlowNodeSettings, nextNodes);
        }

        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, CancellationToken, Task<Tuple<TState, TOutput>>> transformFunc, DataFlowNodeSettings dataFlowNodeSettings, Func<TInput, CancellationToken, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
        {
            return new TransformNode<TInput, TOutput, TState>(transformFunc, dataFlowNodeSettings, canAcceptInput, nextNodes);
        }

        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, CancellationToken, Task<Tuple<TState, TOutput>>> transformFunc, DataFlowNodeSettings dataFlowNodeSettings, Func<TInput, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
        {
            return new TransformNode<TInput, TOutput, TState>(transformFunc, dataFlowNodeSettings, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// Passing no nextNodes yields an empty params array, not null.
        /// </summary>
        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, Task<Tuple<TState, TOutput>>> transformFunc, params IDataflowTarget<TOutput>[] nextNodes)
        {
            return new TransformNode<TInput, TOutput, TState>(transformFunc, DataFlowNodeSettings.Default, nextNodes);
        }

        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, params IDataflowTarget<TOutput>[] nextNodes)
        {
            var wrappedFunc = AsyncTransformNoState(transformFunc);
            return CreateAsyncTransform(wrappedFunc, DataFlowNodeSettings.Default, nextNodes);
        }

        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, Task<Tuple<TState, TOutput>>> transformFunc, Func<TInput, CancellationToken, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
        {
            return new TransformNode<TInput, TOutput, TState>(transformFunc, DataFlowNodeSettings.Default, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// After wrapping, this resolves to the stateful overload with the same filter shape and
        /// Default settings.
        /// </summary>
        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, Func<TInput, CancellationToken, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
        {
            var wrappedFunc = AsyncTransformNoState(transformFunc);
            return CreateAsyncTransform(wrappedFunc, canAcceptInput, nextNodes);
        }

        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, Task<Tuple<TState, TOutput>>> transformFunc, Func<TInput, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
        {
            return new TransformNode<TInput, TOutput, TState>(transformFunc, DataFlowNodeSettings.Default, canAcceptInput, nextNodes);
        }

        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, Func<TInput, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
        {
            var wrappedFunc = AsyncTransformNoState(transformFunc);
            return CreateAsyncTransform(wrappedFunc, canAcceptInput, nextNodes);
        }

        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, CancellationToken, Task<Tuple<TState, TOutput>>> transformFunc, params IDataflowTarget<TOutput>[] nextNodes)
        {
            return new TransformNode<TInput, TOutput, TState>(transformFunc, DataFlowNodeSettings.Default, nextNodes);
        }

        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, CancellationToken, Task<Tuple<TState, TOutput>>> transformFunc, Func<TInput, CancellationToken, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
        {
            return new TransformNode<TInput, TOutput, TState>(transformFunc, DataFlowNodeSettings.Default, canAcceptInput, nextNodes);
        }

        public static IDataflowNode<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, CancellationToken, Task<Tuple<TState, TOutput>>> transformFunc, Func<TInput, bool> canAcceptInput, params IDataflowTarget<TOutput>[] nextNodes)
        {
            return new TransformNode<TInput, TOutput, TState>(transformFunc, DataFlowNodeSettings.Default, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// Builds a sink node that writes each received object to the logger under the "TLS"
        /// category at debug level.
        /// </summary>
        public static IDataflowNode<object, NoOutput> CreateTlsLogNode(ILogger logger)
        {
            // Runs synchronously and returns an already completed task, so the node never waits on
            // logging.
            Task HandleLogging(object o)
            {
                try
                {
                    // A null item makes ToString throw; that exception, like any from the logger,
                    // is caught below.
                    logger.Log(Rebex.LogLevel.Debug, "TLS", o.ToString());
                }
                catch (Exception e)
                {
                    // Errors are logged rather than rethrown so one bad item does not fault the
                    // node; if this call also throws, that exception is not caught here.
                    logger.Log(Rebex.LogLevel.Error, "TLS", e.ToString());
                }
                return TaskHelper.CompletedTask;
            }

            return CreateAsyncAction<object>(HandleLogging);
        }

        /// <summary>
        /// The wrapped node is created only when the Lazy is first evaluated, so pipelines can be
        /// declared before their nodes are built.
        /// </summary>
        public static IDataflowNode<TInput, TOutput> CreateLazy<TInput, TOutput>(Lazy<IDataflowNode<TInput, TOutput>> creatorFunc)
        {
            return new LazyNode<TInput, TOutput>(creatorFunc);
        }

        public static IDataflowNode<TInput, TOutput> CreateLazy<TInput, TOutput>(Func<IDataflowNode<TInput, TOutput>> creatorFunc)
        {
            // Checked here so a null factory fails at setup rather than on first use of the node.
            if (creatorFunc == null)
            {
                throw new ArgumentNullException(nameof(creatorFunc));
            }
            return new LazyNode<TInput, TOutput>(new Lazy<IDataflowNode<TInput, TOutput>>(creatorFunc));
        }

        /// <summary>
        /// Shared placeholder returned as the state by stateless wrappers; one instance serves all
        /// of them, so no state object is allocated per item.
        /// </summary>
        static readonly object voidObject = new object();

        /// <summary>
        /// Adapts a stateless async transform to the stateful shape: the incoming state is ignored
        /// and the placeholder is returned as the next state.
        /// </summary>
        internal static Func<TInput, object, Task<Tuple<object, TOutput>>> AsyncTransformNoState<TInput, TOutput>(Func<TInput, Task<TOutput>> transformWithoutState)
        {
            async Task<Tuple<object, TOutput>> WrappedAsyncTransformFunc(TInput input, object state)
            {
                // ConfigureAwait(false) keeps the continuation off any captured synchronization
                // context.
                var output = await transformWithoutState(input).ConfigureAwait(false);
                return Tuple.Create(voidObject, output);
            }
            return WrappedAsyncTransformFunc;
        }

        /// <summary>
        /// Synchronous counterpart of AsyncTransformNoState with the same state handling.
        /// </summary>
        internal static Func<TInput, object, Tuple<object, TOutput>> SyncTransformNoState<TInput, TOutput>(Func<TInput, TOutput> transformWithoutState)
        {
            Tuple<object, TOutput> WrappedTransformFunc(TInput input, object state)
            {
                var output = transformWithoutState(input);
                return Tuple.Create(voidObject, output);
            }
            return WrappedTransformFunc;
        }
    }
}
