/*
 * Builds dataflow nodes: end nodes that run an action on each accepted item and emit nothing,
 * transform nodes that thread a state value through a function and feed the given next nodes, and
 * reference nodes that defer to a node created on first use. The many overloads only normalise
 * their arguments. Missing settings become uajbq.Default. Stateless transforms are wrapped by
 * AsyncTransformNoState, and context-free delegates are adapted by WithoutContext. Every action or
 * transform overload ends in an ActionNode or FuncNode constructor, and the reference factories
 * end in ReferenceNode. CreateTlsLogNode is an action node that writes each item to a logger.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace draralor
{
    internal static partial class fuiat
    {
        /// <summary>
        /// The filter is not passed here, so the ActionNode constructor supplies
        /// efixg.bns&lt;TInput&gt;.gmoyl in its place.
        /// </summary>
        public static aykff<TInput, zhqce> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc, uajbq dataFlowNodeSettings)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings);
        }

        /// <summary>
        /// This takes the same parameters as the overload below but in a different order, and it
        /// reaches the same ActionNode constructor.
        /// </summary>
        public static aykff<TInput, zhqce> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc, Func<TInput, eyypu, bool> canAcceptInput, uajbq dataFlowNodeSettings)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, canAcceptInput);
        }

        public static aykff<TInput, zhqce> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc, uajbq dataFlowNodeSettings, Func<TInput, bool> canAcceptInput)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, canAcceptInput);
        }

        public static aykff<TInput, zhqce> CreateAsyncAction<TInput>(Func<TInput, eyypu, Task> transformFunc, uajbq dataFlowNodeSettings)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings);
        }

        public static aykff<TInput, zhqce> CreateAsyncAction<TInput>(Func<TInput, eyypu, Task> transformFunc, uajbq dataFlowNodeSettings, Func<TInput, bool> canAcceptInput)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, canAcceptInput);
        }

        /// <summary>
        /// This is the only action factory taking both a context-aware action and a context-aware
        /// filter together with settings. The overload that defaults the settings and honfi.iayze
        /// both route through it.
        /// </summary>
        public static aykff<TInput, zhqce> AsyncAction<TInput>(Func<TInput, eyypu, Task> transformFunc, uajbq dataFlowNodeSettings, Func<TInput, eyypu, bool> canAcceptInput)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, canAcceptInput);
        }

        public static aykff<TInput, zhqce> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc, uajbq dataFlowNodeSettings, Func<TInput, eyypu, bool> canAcceptInput)
        {
            return new ActionNode<TInput>(transformFunc, dataFlowNodeSettings, canAcceptInput);
        }

        /// <summary>
        /// The default here is the shared uajbq.Default instance, not new uajbq(), and the two
        /// differ in collection type.
        /// </summary>
        public static aykff<TInput, zhqce> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc)
        {
            return CreateAsyncAction(transformFunc, uajbq.Default);
        }

        public static aykff<TInput, zhqce> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc, Func<TInput, eyypu, bool> canAcceptInput)
        {
            return CreateAsyncAction(transformFunc, canAcceptInput, uajbq.Default);
        }

        public static aykff<TInput, zhqce> CreateAsyncAction<TInput>(Func<TInput, Task> transformFunc, Func<TInput, bool> canAcceptInput)
        {
            return CreateAsyncAction(transformFunc, uajbq.Default, canAcceptInput);
        }

        public static aykff<TInput, zhqce> CreateAsyncAction<TInput>(Func<TInput, eyypu, Task> transformFunc)
        {
            return CreateAsyncAction(transformFunc, uajbq.Default);
        }

        public static aykff<TInput, zhqce> CreateAsyncAction<TInput>(Func<TInput, eyypu, Task> transformFunc, Func<TInput, bool> canAcceptInput)
        {
            return CreateAsyncAction(transformFunc, uajbq.Default, canAcceptInput);
        }

        public static aykff<TInput, zhqce> CreateAsyncAction<TInput>(Func<TInput, eyypu, Task> transformFunc, Func<TInput, eyypu, bool> canAcceptInput)
        {
            // This calls AsyncAction rather than CreateAsyncAction, because AsyncAction is the
            // overload that accepts this delegate pair plus settings.
            return AsyncAction(transformFunc, uajbq.Default, canAcceptInput);
        }

        /// <summary>
        /// This is the base transform factory. The function receives the input and the current
        /// state and returns an idwis pairing a state with an output. nextNodes may be empty
        /// because it is a params array.
        /// </summary>
        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, Task<idwis<TState, TOutput>>> transformFunc, uajbq dataFlowNodeSettings, params vbnbz<TOutput>[] nextNodes)
        {
            return new FuncNode<TInput, TOutput, TState>(transformFunc, dataFlowNodeSettings, nextNodes);
        }

        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, uajbq dataFlowNodeSettings, params vbnbz<TOutput>[] nextNodes)
        {
            // The wrapper fixes TState to object. It ignores the incoming state and always returns
            // the shared voidObject, unlike honfi.ajzfb, which passes the state through.
            var wrappedFunc = AsyncTransformNoState(transformFunc);
            // With TState inferred as object, this resolves to the three-argument base factory
            // above.
            return CreateAsyncTransform(wrappedFunc, dataFlowNodeSettings, nextNodes);
        }

        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, Task<idwis<TState, TOutput>>> transformFunc, uajbq dataFlowNodeSettings, Func<TInput, eyypu, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
        {
            return new FuncNode<TInput, TOutput, TState>(transformFunc, dataFlowNodeSettings, canAcceptInput, nextNodes);
        }

        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, Task<idwis<TState, TOutput>>> transformFunc, uajbq dataFlowNodeSettings, Func<TInput, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
        {
            return new FuncNode<TInput, TOutput, TState>(transformFunc, dataFlowNodeSettings, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// This is named Transform rather than CreateAsyncTransform, and it is the overload
        /// honfi.ytiff forwards to; the function also receives the eyypu context.
        /// </summary>
        public static aykff<TInput, TOutput> Transform<TInput, TOutput, TState>(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> transformFunc, uajbq dataFlowNodeSettings, params vbnbz<TOutput>[] nextNodes)
        {
            return new FuncNode<TInput, TOutput, TState>(transformFunc, dataFlowNodeSettings, nextNodes);
        }

        /// <summary>
        /// This is the context-aware form with a context-aware filter, and honfi.svvua forwards to
        /// it.
        /// </summary>
        public static aykff<TInput, TOutput> Transform<TInput, TOutput, TState>(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> transformFunc, uajbq dataFlowNodeSettings, Func<TInput, eyypu, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
        {
            return new FuncNode<TInput, TOutput, TState>(transformFunc, dataFlowNodeSettings, canAcceptInput, nextNodes);
        }

        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> transformFunc, uajbq dataFlowNodeSettings, Func<TInput, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
        {
            return new FuncNode<TInput, TOutput, TState>(transformFunc, dataFlowNodeSettings, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// This overload and the overloads below it match the ones above but substitute
        /// uajbq.Default for the settings.
        /// </summary>
        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, Task<idwis<TState, TOutput>>> transformFunc, params vbnbz<TOutput>[] nextNodes)
        {
            return new FuncNode<TInput, TOutput, TState>(transformFunc, uajbq.Default, nextNodes);
        }

        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, params vbnbz<TOutput>[] nextNodes)
        {
            var wrappedFunc = AsyncTransformNoState(transformFunc);
            return CreateAsyncTransform(wrappedFunc, uajbq.Default, nextNodes);
        }

        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, Task<idwis<TState, TOutput>>> transformFunc, Func<TInput, eyypu, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
        {
            return new FuncNode<TInput, TOutput, TState>(transformFunc, uajbq.Default, canAcceptInput, nextNodes);
        }

        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, Func<TInput, eyypu, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
        {
            // This reuses the stateful overload that takes a context filter, so the default
            // settings come from that overload.
            var wrappedFunc = AsyncTransformNoState(transformFunc);
            return CreateAsyncTransform(wrappedFunc, canAcceptInput, nextNodes);
        }

        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, Task<idwis<TState, TOutput>>> transformFunc, Func<TInput, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
        {
            return new FuncNode<TInput, TOutput, TState>(transformFunc, uajbq.Default, canAcceptInput, nextNodes);
        }

        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput>(Func<TInput, Task<TOutput>> transformFunc, Func<TInput, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
        {
            // The wrapped function has TState = object, so this call resolves to the stateful
            // overload with a plain Func<TInput, bool> filter.
            var wrappedFunc = AsyncTransformNoState(transformFunc);
            return CreateAsyncTransform(wrappedFunc, canAcceptInput, nextNodes);
        }

        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> transformFunc, params vbnbz<TOutput>[] nextNodes)
        {
            return new FuncNode<TInput, TOutput, TState>(transformFunc, uajbq.Default, nextNodes);
        }

        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> transformFunc, Func<TInput, eyypu, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
        {
            return new FuncNode<TInput, TOutput, TState>(transformFunc, uajbq.Default, canAcceptInput, nextNodes);
        }

        public static aykff<TInput, TOutput> CreateAsyncTransform<TInput, TOutput, TState>(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> transformFunc, Func<TInput, bool> canAcceptInput, params vbnbz<TOutput>[] nextNodes)
        {
            return new FuncNode<TInput, TOutput, TState>(transformFunc, uajbq.Default, canAcceptInput, nextNodes);
        }

        /// <summary>
        /// The node logs each object under the "TLS" category at Debug level. It does no awaiting
        /// and returns hympc.gsqfc directly.
        /// </summary>
        public static aykff<object, zhqce> CreateTlsLogNode(vujbm logger)
        {
            Task HandleLogging(object o)
            {
                try
                {
                    // A null item makes o.ToString() throw. The catch below handles that, so a
                    // null is logged as an error instead of failing the node.
                    logger.dzmko(Rebex.LogLevel.Debug, "TLS", o.ToString());
                }
                catch (Exception e)
                {
                    // Only the first logging call is guarded. If this error-level call throws, the
                    // exception leaves HandleLogging.
                    logger.dzmko(Rebex.LogLevel.Error, "TLS", e.ToString());
                }
                return hympc.gsqfc;
            }

            return CreateAsyncAction<object>(HandleLogging);
        }

        /// <summary>
        /// The caller's Lazy is used as it is, so its thread-safety mode and any cached exception
        /// carry over, and there is no null check here.
        /// </summary>
        public static aykff<TInput, TOutput> CreateLazy<TInput, TOutput>(Lazy<aykff<TInput, TOutput>> creatorFunc)
        {
            return new ReferenceNode<TInput, TOutput>(creatorFunc);
        }

        public static aykff<TInput, TOutput> Reference<TInput, TOutput>(Func<aykff<TInput, TOutput>> creatorFunc)
        {
            // The explicit check names creatorFunc in the exception and fails when the node is
            // built, before anything is forwarded.
            if (creatorFunc == null)
            {
                throw new ArgumentNullException(nameof(creatorFunc));
            }
            // A Lazy built this way is thread-safe by default, so creatorFunc runs at most once
            // under concurrent first use. If creatorFunc throws, the exception is cached and
            // rethrown on every later access.
            return new ReferenceNode<TInput, TOutput>(new Lazy<aykff<TInput, TOutput>>(creatorFunc));
        }

        /// <summary>
        /// A single shared state object is returned by every stateless wrapper, so all such
        /// transforms carry the same reference as their state.
        /// </summary>
        static readonly object voidObject = new object();

        /// <summary>
        /// This is the asynchronous adapter used by the stateless CreateAsyncTransform overloads.
        /// The incoming state is discarded.
        /// </summary>
        internal static Func<TInput, object, Task<idwis<object, TOutput>>> AsyncTransformNoState<TInput, TOutput>(Func<TInput, Task<TOutput>> transformWithoutState)
        {
            async Task<idwis<object, TOutput>> WrappedAsyncTransformFunc(TInput input, object state)
            {
                // ConfigureAwait(false) lets the continuation run without returning to a captured
                // synchronization context.
                var output = await transformWithoutState(input).ConfigureAwait(false);
                return ltdpr.ixvpb(voidObject, output);
            }
            return WrappedAsyncTransformFunc;
        }

        /// <summary>
        /// This is the synchronous counterpart of AsyncTransformNoState. It calls the function
        /// inline and pairs the result with voidObject.
        /// </summary>
        internal static Func<TInput, object, idwis<object, TOutput>> SyncTransformNoState<TInput, TOutput>(Func<TInput, TOutput> transformWithoutState)
        {
            idwis<object, TOutput> WrappedTransformFunc(TInput input, object state)
            {
                var output = transformWithoutState(input);
                return ltdpr.ixvpb(voidObject, output);
            }
            return WrappedTransformFunc;
        }

        /// <summary>
        /// Null is mapped to null rather than wrapped, so the ActionNode constructor's null check
        /// still throws for a missing action.
        /// </summary>
        private static Func<TInput, eyypu, Task> WithoutContext<TInput>(Func<TInput, Task> action)
        {
            return action == null ? null : new Func<TInput, eyypu, Task>((input, context) => action(input));
        }

        /// <summary>
        /// A null filter stays null and goes to the base constructor unchanged; otherwise the
        /// context argument is dropped.
        /// </summary>
        private static Func<TInput, eyypu, bool> WithoutContext<TInput>(Func<TInput, bool> canAcceptInput)
        {
            return canAcceptInput == null ? null : new Func<TInput, eyypu, bool>((input, context) => canAcceptInput(input));
        }

        /// <summary>
        /// This adapts a stateful transform to the context-aware signature by ignoring the context.
        /// A null input returns null, as in the other adapters.
        /// </summary>
        private static Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> WithoutContext<TInput, TOutput, TState>(Func<TInput, TState, Task<idwis<TState, TOutput>>> transformFunc)
        {
            return transformFunc == null ? null : new Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>>((input, state, context) => transformFunc(input, state));
        }

        /// <summary>
        /// An end node: it hands each item the filter accepts to an action (asynchronous or not)
        /// and puts out nothing.
        /// </summary>
        private sealed class ActionNode<TInput> : iqsic<TInput, zhqce, zhqce>
        {
            /// <summary>
            /// One empty array is shared by every message and instance, so producing no output
            /// allocates nothing.
            /// </summary>
            private static readonly zhqce[] NoOutput = new zhqce[0];

            /// <summary>
            /// Each constructor sets exactly one of these two delegates: the Func constructor sets
            /// asyncAction and the Action constructor sets action.
            /// </summary>
            private readonly Func<TInput, eyypu, Task> asyncAction;
            private readonly Action<TInput, eyypu> action;

            /// <summary>
            /// A context-free action is adapted by WithoutContext, and
            /// efixg.bns&lt;TInput&gt;.gmoyl is used as the filter.
            /// </summary>
            public ActionNode(Func<TInput, Task> action, uajbq settings)
                : this(WithoutContext(action), settings, efixg.bns<TInput>.gmoyl)
            {
            }

            public ActionNode(Func<TInput, Task> action, uajbq settings, Func<TInput, eyypu, bool> canAcceptInput)
                : this(WithoutContext(action), settings, canAcceptInput)
            {
            }

            /// <summary>
            /// Both the action and the filter are stripped of context before chaining to the main
            /// asynchronous constructor.
            /// </summary>
            public ActionNode(Func<TInput, Task> action, uajbq settings, Func<TInput, bool> canAcceptInput)
                : this(WithoutContext(action), settings, WithoutContext(canAcceptInput))
            {
            }

            public ActionNode(Func<TInput, eyypu, Task> action, uajbq settings)
                : this(action, settings, efixg.bns<TInput>.gmoyl)
            {
            }

            public ActionNode(Func<TInput, eyypu, Task> action, uajbq settings, Func<TInput, bool> canAcceptInput)
                : this(action, settings, WithoutContext(canAcceptInput))
            {
            }

            /// <summary>
            /// Every asynchronous constructor above ends here. The filter and settings go to the
            /// base class, and only the action is checked for null.
            /// </summary>
            public ActionNode(Func<TInput, eyypu, Task> action, uajbq settings, Func<TInput, eyypu, bool> canAcceptInput)
                : base(canAcceptInput, settings)
            {
                if (action == null)
                {
                    throw new ArgumentNullException("action");
                }
                this.asyncAction = action;
            }

            /// <summary>
            /// This is the synchronous variant. It leaves asyncAction null, which makes dfpgd
            /// report false.
            /// </summary>
            public ActionNode(Action<TInput, eyypu> action, uajbq settings, Func<TInput, eyypu, bool> canAcceptInput)
                : base(canAcceptInput, settings)
            {
                if (action == null)
                {
                    throw new ArgumentNullException("action");
                }
                this.action = action;
            }

            /// <summary>
            /// This is true only when the node was built with an asynchronous delegate.
            /// </summary>
            protected override bool dfpgd
            {
                get { return asyncAction != null; }
            }

            /// <summary>
            /// The message's rfiou and nzznc parts are passed to the action. The incoming state is
            /// returned unchanged with NoOutput.
            /// </summary>
            protected override async Task<idwis<zhqce, zhqce>> tmyrn(rhfet<TInput> message, zhqce state)
            {
                await asyncAction(message.rfiou, message.nzznc).ConfigureAwait(false);
                return ltdpr.qvjao<zhqce, zhqce>(state, NoOutput);
            }

            /// <summary>
            /// This is the synchronous counterpart. It invokes action inline and returns the same
            /// unchanged state and empty output.
            /// </summary>
            protected override idwis<zhqce, zhqce> xmejm(rhfet<TInput> message, zhqce state)
            {
                action(message.rfiou, message.nzznc);
                return ltdpr.qvjao<zhqce, zhqce>(state, NoOutput);
            }
        }

        /// <summary>A node that forwards everything to the node target gives when first used.</summary>
        private sealed class ReferenceNode<TInput, TOutput> : aykff<TInput, TOutput>
        {
            /// <summary>
            /// Every member except wgtfx reads target.Value, so the first such access creates the
            /// real node.
            /// </summary>
            private readonly Lazy<aykff<TInput, TOutput>> target;

            /// <summary>
            /// The name is kept locally and is never forwarded, so renaming this node leaves the
            /// target's name untouched.
            /// </summary>
            private string name = "Reference";

            public ReferenceNode(Lazy<aykff<TInput, TOutput>> target)
            {
                this.target = target;
            }

            public string wgtfx
            {
                get { return name; }
                set { name = value; }
            }

            /// <summary>
            /// Reading this property forces creation of the target, as the other forwarding members
            /// do.
            /// </summary>
            public System.Collections.Generic.IEnumerable<blssm> xszic
            {
                get { return target.Value.xszic; }
            }

            public Task fsady
            {
                get { return target.Value.fsady; }
            }

            public void ajzxd()
            {
                target.Value.ajzxd();
            }

            public void qkuhi()
            {
                target.Value.qkuhi();
            }

            public void hriyw(Exception exception)
            {
                target.Value.hriyw(exception);
            }

            public void hlgcm(vbnbz<TOutput> output)
            {
                target.Value.hlgcm(output);
            }

            /// <summary>
            /// Both the message and the context are handed to the target as they are, and the
            /// target's Task is returned.
            /// </summary>
            public Task ttter(TInput message, eyypu context)
            {
                return target.Value.ttter(message, context);
            }

            public void ndgbq(TInput message, eyypu context)
            {
                target.Value.ndgbq(message, context);
            }

            /// <summary>
            /// Whether the item is accepted is decided entirely by the target node.
            /// </summary>
            public bool hmswv(TInput message, eyypu context)
            {
                return target.Value.hmswv(message, context);
            }
        }
    }
}
