using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// Task extensions: continuations, timeouts, cancellation and synchronous results.
    /// </summary>
    internal static class izmys
    {
        /// <summary>Runs the action when the task ends; the returned task ends after it.</summary>
        public static Task oqyyh(Task task, Action<Task> continuation)
        {
            return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }

        /// <summary>Maps the ended task to a result.</summary>
        public static Task<TResult> bhbeq<TResult>(Task task, Func<Task, TResult> continuation)
        {
            return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }

        /// <summary>Maps the ended task to a result.</summary>
        public static Task<TResult> rppnw<T, TResult>(Task<T> task, Func<Task<T>, TResult> continuation)
        {
            return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }

        /// <summary>Runs the action with the state when the task ends, and returns the task itself.</summary>
        public static Task hyffs(Task task, Action<Task, object> continuation, object state)
        {
            task.ContinueWith(continuation, state, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
            return task;
        }

        /// <summary>A task that ends when the task ends, whatever its outcome.</summary>
        public static Task enwbe(this Task task)
        {
            return oqyyh(task, t => { var ignored = t.Exception; });
        }

        public static ConfiguredTaskAwaitable yhlpq(Task task, bool continueOnCapturedContext)
        {
            return task.ConfigureAwait(continueOnCapturedContext);
        }

        public static Task<T> tyxkz<T>(T value)
        {
            return Task.FromResult(value);
        }

        /// <summary>Throws the task's own exception if it failed or was cancelled.</summary>
        public static void vqhcr(Task task)
        {
            task.GetAwaiter().GetResult();
        }

        /// <summary>Waits for the task and throws its own exception if it failed.</summary>
        public static void wtton(Task task)
        {
            task.GetAwaiter().GetResult();
        }

        /// <summary>Waits for the task and returns its result, throwing its own exception if it failed.</summary>
        public static T rsvfq<T>(Task<T> task)
        {
            return task.GetAwaiter().GetResult();
        }

        /// <summary>Fails with TimeoutException when the task has not ended within the milliseconds (-1: no limit).</summary>
        public static Task mzxfg(Task task, int timeout)
        {
            return task.WaitAsync(TimeSpan.FromMilliseconds(timeout));
        }

        public static Task xtrde(Task task, TimeSpan timeout)
        {
            return task.WaitAsync(timeout);
        }

        public static Task<T> ihyjk<T>(Task<T> task, int timeout)
        {
            return task.WaitAsync(TimeSpan.FromMilliseconds(timeout));
        }

        public static Task<T> kazno<T>(Task<T> task, TimeSpan timeout)
        {
            return task.WaitAsync(timeout);
        }

        /// <summary>Ends as cancelled when the token is cancelled before the task ends.</summary>
        public static Task ihwvq(Task task, CancellationToken cancellationToken)
        {
            return task.WaitAsync(cancellationToken);
        }

        public static Task<T> hjsvb<T>(Task<T> task, CancellationToken cancellationToken)
        {
            return task.WaitAsync(cancellationToken);
        }
    }
}
