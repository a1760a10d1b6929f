/*
 * Schedules a continuation to run after a Task finishes: peqyj chooses how the continuation is
 * invoked and registers that callback with izmys.oqyyh, and the nested state classes carry the
 * delegate and context into the callback.
 */
using System;
using System.Threading;
using System.Threading.Tasks;


#nullable enable
#pragma warning disable 0618
namespace draralor
{
    internal static class ncohh
    {
        static ncohh()
        {
            // Runs hympc.paajy once, before the first use of this class.
            hympc.paajy();
        }

        internal static void peqyj(Task task, Action continuation, bool continueOnCapturedContext)
        {
            var state = new ContinuationState();
            state.continuation = continuation;

            if (task is null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            if (state.continuation is null)
            {
                throw new ArgumentNullException(nameof(continuation));
            }

            // The context is captured only when the caller asks for it and one is current;
            // otherwise the continuation runs directly wherever the callback runs.
            state.context = continueOnCapturedContext ? SynchronizationContext.Current : default;

            Action<Task> callback;
            if (state.context is not null)
            {
                callback = new Action<Task>(state.PostToContext);
            }
            else
            {
                callback = new Action<Task>(state.Run);
            }

            izmys.oqyyh(task, callback);
        }

        private static void Post(SynchronizationContext context, Action continuation)
        {
            var state = new CallbackState();
            state.continuation = continuation;

            // Post queues the continuation asynchronously on the context instead of running it on
            // the thread that completed the task; the posted state argument is null and unused.
            context.Post(new SendOrPostCallback(state.Run), default);
        }

        private sealed class ContinuationState
        {
            public SynchronizationContext? context;

            public Action? continuation;

            public ContinuationState() {}

            public void PostToContext(Task task)
            {
                ncohh.Post(this.context, this.continuation);
            }

            public void Run(Task task)
            {
                this.continuation.Invoke();
            }
        }

        private sealed class CallbackState
        {
            public Action continuation;

            public CallbackState() {}

            public void Run(object? state)
            {
                this.continuation.Invoke();
            }
        }
    }
}
