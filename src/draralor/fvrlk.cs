using System;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// Begin/End pairs over a task.
    /// </summary>
    internal static class fvrlk
    {
        /// <summary>
        /// Returns an IAsyncResult that completes with the task, carries the state and calls the
        /// callback once the task has ended.
        /// </summary>
        public static IAsyncResult iwkzl(AsyncCallback callback, object state, Task task)
        {
            TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>(state);
            task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    completion.TrySetException(t.Exception.InnerExceptions);
                }
                else if (t.IsCanceled)
                {
                    completion.TrySetCanceled();
                }
                else
                {
                    completion.TrySetResult(true);
                }

                if (callback != null)
                {
                    callback(completion.Task);
                }
            }, TaskScheduler.Default);
            return completion.Task;
        }

        /// <summary>
        /// Waits for the operation started by <see cref="iwkzl"/> and throws its own exception if it failed.
        /// </summary>
        public static void fdkvv(IAsyncResult asyncResult)
        {
            vcxwq.gptxd(asyncResult, "asyncResult");
            Task task = asyncResult as Task;
            if (task == null)
            {
                throw new ArgumentException("The IAsyncResult object was not returned from the corresponding Begin method.", "asyncResult");
            }

            izmys.wtton(task);
        }
    }
}
