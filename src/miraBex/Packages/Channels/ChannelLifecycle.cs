/*
 * Controls the lifetime of one channel instance: a state field moves from Open through
 * ShuttingDown to ShutDown, or through Disposing to Disposed, while atomic counters track reads
 * and sends in progress. A single-slot semaphore serializes GetStateAsync, ExecuteExclusiveAsync
 * and the shutdown and dispose runs, so caller-supplied logic never overlaps. Shutdown and dispose
 * work in two stages: a private runner does the work under the semaphore and hands back a
 * completion task, and the public method awaits that task only after the semaphore has been
 * released.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace miraBex.Packages.Channels
{
    internal partial class ChannelLifecycle<T> : IChannelLifecycle
    {
        private static readonly string typeName;
        private static readonly string defaultChannelName;
        /// <summary>
        /// Static fields exist once per closed generic type, so every instance with the same T
        /// draws its Id from this one counter; starting at 0 makes the first Id 1.
        /// </summary>
        private static int instanceCounter;

        private readonly TaskCompletionSource<object> disposeCompletion;
        private readonly SemaphoreSlim semaphore;
        private readonly TaskCompletionSource<object> shutdownCompletion;
        /// <summary>
        /// Volatile so that ThrowIfShutDown, ThrowIfDisposed and ToString, which read without the
        /// semaphore, see the latest state written under it.
        /// </summary>
        private volatile ChannelState channelState;
        private int readOperationsInProgress;
        private int sendOperationsInProgress;

        static ChannelLifecycle()
        {
            typeName = typeof(T).Name;
            defaultChannelName = string.Format(ChannelNameFormat, typeName);
            instanceCounter = 0;
        }

        public ChannelLifecycle()
            : this(defaultChannelName, ChannelState.Open)
        {
        }

        private ChannelLifecycle(string channelName, ChannelState state)
        {
            // The enum's zero value is rejected, so a channel never begins in that state.
            if (state == default(ChannelState))
                throw new ArgumentException("state");

            Id = Interlocked.Increment(ref instanceCounter);
            // Example: a name of "Orders" with Id 3 gives "Orders3"; a null or empty name falls
            // back to ChannelNameFormat before the Id is appended.
            FriendlyName = (string.IsNullOrEmpty(channelName) ? ChannelNameFormat : channelName) + Id;
            channelState = state;
            semaphore = new SemaphoreSlim(1, 1);
            shutdownCompletion = new TaskCompletionSource<object>();
            disposeCompletion = new TaskCompletionSource<object>();
        }

        public int Id { get; private set; }

        public string FriendlyName { get; private set; }

        public int ReadOperationsInProgressCount
        {
            // Comparing with 0 and writing 0 leaves the counter unchanged in every case, so this
            // is an atomic read of the current value.
            get { return Interlocked.CompareExchange(ref readOperationsInProgress, 0, 0); }
        }

        public int SendOperationsInProgressCount
        {
            get { return Interlocked.CompareExchange(ref sendOperationsInProgress, 0, 0); }
        }

        public async Task<ChannelState> GetStateAsync()
        {
            // ShuttingDown and Disposing are set and replaced while the runners hold this
            // semaphore, so a caller waiting here never receives either of those two states.
            await semaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                return channelState;
            }
            finally
            {
                semaphore.Release();
            }
        }

        public int IncrementReadOperations()
        {
            // Returns the new count; increments and decrements are not matched against each other,
            // so an unmatched decrement drives the count below zero.
            return Interlocked.Increment(ref readOperationsInProgress);
        }

        public int IncrementSendOperations()
        {
            return Interlocked.Increment(ref sendOperationsInProgress);
        }

        public int DecrementReadOperations()
        {
            return Interlocked.Decrement(ref readOperationsInProgress);
        }

        public int DecrementSendOperations()
        {
            return Interlocked.Decrement(ref sendOperationsInProgress);
        }

        public ChannelLifecycle<T> CreateWithState(ChannelState state)
        {
            // The new instance gets the next Id, and its name is ChannelNameFormat plus that Id
            // rather than defaultChannelName plus the Id.
            return new ChannelLifecycle<T>(ChannelNameFormat, state);
        }

        public async Task ShutdownAsync(Func<Task> shutdownLogic)
        {
            if (shutdownLogic == null)
                throw new ArgumentNullException("shutdownLogic");

            // The outer await ends once the runner has released the semaphore; awaiting the
            // returned task then rethrows any fault stored in shutdownCompletion, outside the
            // lock.
            Task shutdownTask = await RunShutdownAsync(shutdownLogic).ConfigureAwait(false);
            await shutdownTask.ConfigureAwait(false);
        }

        public async Task DisposeAsync(Func<Task> disposeLogic)
        {
            if (disposeLogic == null)
                throw new ArgumentNullException("disposeLogic");

            // Failures of disposeLogic are caught in the runner and disposeCompletion only ever
            // receives a result, so this await completes without error.
            Task disposeTask = await RunDisposeAsync(disposeLogic).ConfigureAwait(false);
            await disposeTask.ConfigureAwait(false);
        }

        public override string ToString()
        {
            return string.Format(
                "Id: {0}, FriendlyName: {1}, ChannelState: {2}, ReadOperationInProgressCount: {3}, SendOperationInProgressCount: {4}",
                Id,
                FriendlyName,
                channelState,
                ReadOperationsInProgressCount,
                SendOperationsInProgressCount);
        }

        public async Task ExecuteExclusiveAsync(Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            await semaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                // Exceptions from the action reach the caller, and the semaphore is always
                // released.
                try
                {
                    // The action runs synchronously under the semaphore; an async lambda passed as
                    // an Action returns at its first await, so its remaining work runs after the
                    // lock is released.
                    action();
                }
                catch (Exception)
                {
                    throw;
                }
            }
            finally
            {
                semaphore.Release();
            }
        }

        public void ThrowIfShutDown()
        {
            // Only the exact ShutDown state throws; ShuttingDown, Disposing and Disposed all pass
            // this check.
            if (channelState == ChannelState.ShutDown)
                throw new InvalidOperationException(ChannelShutDownMessage);
        }

        public void ThrowIfDisposed()
        {
            // Disposing passes this check; only the final Disposed state throws.
            if (channelState == ChannelState.Disposed)
                throw new ObjectDisposedException(typeof(T).FullName);
        }

        private async Task<Task> RunDisposeAsync(Func<Task> disposeLogic)
        {
            await semaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                try
                {
                    // A repeated dispose returns the already completed task without running
                    // disposeLogic a second time.
                    if (channelState == ChannelState.Disposed)
                        return disposeCompletion.Task;

                    SetState(ChannelState.Disposing);
                    await disposeLogic().ConfigureAwait(false);
                    return disposeCompletion.Task;
                }
                catch (Exception)
                {
                    // The exception from disposeLogic is swallowed; the caller still gets the
                    // completed dispose task.
                    return disposeCompletion.Task;
                }
            }
            finally
            {
                // In every path, including the early return and a failed disposeLogic, the state
                // ends as Disposed and disposeCompletion completes before the lock is released.
                SetState(ChannelState.Disposed);
                disposeCompletion.TrySetResult(null);
                semaphore.Release();
                // The semaphore stays usable after release, so any later call that waits on it,
                // including a repeated dispose, reaches the Disposed check above.
            }
        }

        private async Task<Task> RunShutdownAsync(Func<Task> shutdownLogic)
        {
            await semaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                try
                {
                    // Any state other than Open skips shutdownLogic: after a successful shutdown
                    // the task is already complete and is returned as is, so a repeated call
                    // succeeds quietly, while a never-completed task is faulted first so the
                    // caller gets an exception.
                    if (channelState != ChannelState.Open)
                    {
                        if (!shutdownCompletion.Task.IsCompleted)
                            shutdownCompletion.TrySetException(new InvalidOperationException("Unexpected method call."));

                        return shutdownCompletion.Task;
                    }

                    SetState(ChannelState.ShuttingDown);
                    await shutdownLogic().ConfigureAwait(false);
                    return shutdownCompletion.Task;
                }
                catch (Exception ex)
                {
                    // The fault is stored first, so the TrySetResult in the finally block cannot
                    // replace it, and every later ShutdownAsync call observes this same exception
                    // through the returned task.
                    shutdownCompletion.TrySetException(ex);
                    return shutdownCompletion.Task;
                }
            }
            finally
            {
                // The state becomes ShutDown in every path; TrySetResult only takes effect when no
                // fault or earlier result was recorded.
                SetState(ChannelState.ShutDown);
                shutdownCompletion.TrySetResult(null);
                semaphore.Release();
            }
        }

        private void SetState(ChannelState newState)
        {
            // Both runners call this while holding the semaphore, so transitions never interleave.
            channelState = newState;
        }
    }
}
