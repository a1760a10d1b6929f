using System;
using System.ComponentModel;
using System.Threading;

namespace draralor
{
    /// <summary>
    /// Provides support for the Asynchronous Pattern.
    /// </summary>
    internal class AsyncOperationHelper
    {
        /// <summary>
        /// Captures the SynchronizationContext current at construction. Create must be called on
        /// the thread whose context the callbacks should run on.
        /// </summary>
        private readonly AsyncOperation _asyncOperation;
        private bool _completed;

        /// <summary>
        /// Private constructor to force clients to use the static method.
        /// </summary>
        private AsyncOperationHelper()
        {
            // CreateOperation calls OperationStarted on the captured context.
            _asyncOperation = AsyncOperationManager.CreateOperation(this);
        }

        /// <summary>
        /// Creates a new AsyncOperation object.
        /// </summary>
        /// <returns>AsyncOperation</returns>
        public static AsyncOperationHelper Create()
        {
            return new AsyncOperationHelper();
        }


        /// <summary>
        /// Determines whether the operation has no SynchronizationContext or only the default one.
        /// </summary>
        private bool HasDefaultContext
        {
            get
            {
                // The base SynchronizationContext posts to the thread pool rather than to any
                // particular thread, so it is treated like no context and actions run directly on
                // the calling thread.
                return _asyncOperation.SynchronizationContext == null ||
                       _asyncOperation.SynchronizationContext.GetType() == typeof(SynchronizationContext);
            }
        }

        /// <summary>
        /// Utility method to demand that the asynchronous operation has not already completed.
        /// </summary>
        private void EnsureNotCompleted()
        {
            // After PostOperationCompleted has run once, every later call to Post, PostAndWait or
            // PostOperationCompleted throws.
            if (_completed)
            {
                throw new InvalidOperationException("Operation already completed.");
            }
        }

        /// <summary>
        /// Invokes the specified asynchronous method in a thread-safe mannter.
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="isSynchronous">If True then method is invoked synchronously</param>
        /// <param name="action">Asynchronous method delegate</param>
        /// <param name="param">Parameter of delegate</param>
        public void PostOperationCompleted<T>(bool isSynchronous, Action<T> action, T param)
        {

            // Ensure that the asynchronous operation has not already completed.
            EnsureNotCompleted();

            // Declare a local SendOrPostCallback variable                                 
            // and set it to a delegate that invokes the method.
            SendOrPostCallback postCallback =
                delegate(object arg)
                {
                    // Invoke the method
                    action(param);
                };

            // We are done with the operation. 
            _completed = true;

            // _completed is already set, so a second completion throws even if this action throws.
            // Here the action runs on the calling thread before the method returns.
            if (isSynchronous || HasDefaultContext)
            {
                // Directly invoke if the synchronous flag
                // is enabled or the SynchronizationContext 
                // has not been set yet
                action(param);
                return;
            }

            // If the operation is not synchronous then 
            // complete it using SynchronizationContext  
            _asyncOperation.PostOperationCompleted(postCallback, null);
        }

        /// <summary>
        /// Used to post a completed operation that had progress.
        /// </summary>
        /// <param name="action">Delegate</param>
        /// <param name="param">Action parameter</param>
        /// <typeparam name="T">Action Type</typeparam>
        public void Post<T>(Action<T> action, T param)
        {
            // Ensure that the asynchronous operation has not already completed.
            EnsureNotCompleted();

            // Declare a local SendOrPostCallback variable                                 
            // and set it to a delegate that invokes the method.
            SendOrPostCallback postCallback = delegate(object arg)
            {
                // Invoke the method
                action(param);
            };

            // Check whether SynchronizationContext operations are supported or not
            if (HasDefaultContext)
            {
                // With no real context the action runs inline and finishes before Post returns.
                action(param);
            }
            else
            {
                // Returns without waiting. The action runs later on the context's thread, using
                // the param captured now.
                _asyncOperation.Post(postCallback, null);
            }
        }

        /// <summary>
        /// Used to post a completed operation that had progress.
        /// </summary>
        /// <param name="action">Delegate</param>
        /// <param name="param">Action parameter</param>
        /// <typeparam name="T">Action type</typeparam>
        public void PostAndWait<T>(Action<T> action, T param)
        {
            // Ensure that the asynchronous operation has not already completed.
            EnsureNotCompleted();

            // Check whether SynchronizationContext operations are supported or not
            if (HasDefaultContext)
            {
                action(param);
                return;
            }

            // Blocks the caller until the context's thread has run the action. It must not be
            // called from that thread, since the callback could not run while this thread waits.
            using (ManualResetEvent finishedEvent = new ManualResetEvent(false))
            {
                // Declare a local SendOrPostCallback variable                                 
                // and set it to a delegate that invokes the method.
                SendOrPostCallback postCallback = delegate(object arg)
                {
                    try
                    {
                        // Invoke the method
                        action(param);
                    }
                    finally
                    {
                        finishedEvent.Set(); // Signal that the action has finished
                    }
                };

                _asyncOperation.Post(postCallback, null);
                finishedEvent.WaitOne();
            }
        }
    }
}
