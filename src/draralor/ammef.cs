using System;
using System.Threading;
using System.Reflection;

namespace draralor
{
    /// <summary>
    /// Implements .NET asynchronous operation invoker (begin/end methods).
    /// </summary>
    /// <exclude />
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal class ammef : IAsyncResult, IDisposable
    {
        /// <summary>
        /// Runs one call in the background and exposes it as an IAsyncResult. End may be called
        /// only once, and a failure comes back as the return value instead of being thrown.
        /// </summary>
        private readonly System.Object invokeTarget;
        private readonly string operationName;
        private readonly MethodInfo invokeMethod;
        private readonly object[] invokeParameters;
        private readonly System.AsyncCallback userCallback;
        private readonly object userState;
        private object returnValue;
        private System.Exception error;
        private int completedFlag = 0;
        private int endCalledFlag = 0;
        private System.Threading.ManualResetEvent completedEvent = new System.Threading.ManualResetEvent(false);
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ammef"/> class.
        /// </summary>
        /// <param name="name">The name of the operation.</param>
        /// <param name="invoke">The delegate to invoke.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="state">The state.</param>
        /// <param name="parameters">The parameters.</param>
        public ammef(
            string name,
            System.Delegate invoke,
            System.AsyncCallback callback,
            object state,
            params object[] parameters)
        {
            operationName = name;
            // A delegate is invoked through its own Invoke method with the delegate as target, so
            // Run has a single MethodInfo path. This constructor does no parameter count check,
            // and a mismatch surfaces from End as the error.
            invokeMethod = invoke.GetType().GetMethod("Invoke");
            invokeTarget = invoke;
            userCallback = callback;
            userState = state;
            invokeParameters = parameters;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ammef"/> class.
        /// </summary>
        /// <param name="target">The target object (null means static).</param>
        /// <param name="method">The method to invoke.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="state">The state.</param>
        /// <param name="parameters">The parameters.</param>
        public ammef(
            System.Object target,
            MethodInfo method,
            System.AsyncCallback callback,
            object state,
            params object[] parameters)
        {
            operationName = method.Name;
            invokeMethod = method;
            invokeTarget = target;
            userCallback = callback;
            userState = state;
            invokeParameters = parameters;
            // Only the count is checked. Wrong argument types show up later as the error that End
            // returns.
            if (invokeMethod.GetParameters().Length != invokeParameters.Length)
                throw new System.NotSupportedException(licmh.cubxy(
                    "Unable to asynchronously call non-existent method {0}.", new object[] { operationName }));
        }

        /// <summary>
        /// A user-defined object that qualifies or contains information
        /// about an asynchronous operation.
        /// </summary>
        public object AsyncState { get { return userState; } }
        
        /// <summary>
        /// A System.Threading.WaitHandle that is used to wait for an asynchronous
        /// operation to complete.
        /// </summary>
        public WaitHandle AsyncWaitHandle { get { return completedEvent; } }

        /// <summary>
        /// A Boolean value that indicates whether the asynchronous operation
        /// completed synchronously.
        /// </summary>
        public bool CompletedSynchronously
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A Boolean value that indicates whether the asynchronous operation
        /// has completed. 
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                // CompareExchange with equal values is an atomic read that never changes the flag.
                return System.Threading.Interlocked.CompareExchange(ref completedFlag, 0, 0) == 0 ? false : true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisposed
        {
            get
            {
                return completedEvent == null;
            }
        }

        /// <summary>
        /// Gets the name of the operation.
        /// </summary>
        /// <value>The name of the operation.</value>
        public string Name
        {
            get
            {
                return operationName;
            }
        }

        /// <summary>
        /// Starts the asynchronous operation.
        /// </summary>
        /// <exception cref="NotSupportedException">Unable to start asynchronous operation.</exception>
        public void qpagj()
        {
            if (!aydhu.tgfex(Run))
                throw new System.NotSupportedException("Unable to start asynchronous operation.");
        }

        /// <summary>
        /// Waits for completion of the asynchronous operation and returns the return value
        /// of the operation.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="method">The method.</param>
        /// <returns>
        /// Result of the operation.
        /// </returns>
        /// <exception cref="ArgumentException">The IAsyncResult object was not returned from the corresponding
        /// Begin... method on this class.</exception>
        public object ehlji(object target, MethodInfo method)
        {
            // The match is on name, return type and target reference only, so overloads that share
            // a name and return type are accepted.
            if (this.invokeMethod.Name != method.Name || this.invokeMethod.ReturnType != method.ReturnType || this.invokeTarget != target)
                throw new System.ArgumentException(licmh.cubxy(
                    "The IAsyncResult object supplied to End{0} was not returned from the corresponding " +
                    "Begin{0} method on this class.", new object[] { method.Name }));

            return End();
        }

        /// <summary>
        /// Waits for completion of the asynchronous operation and returns the return value
        /// of the operation.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>
        /// Result of the operation.
        /// </returns>
        public object End(object target)
        {
            // The target argument is ignored.
            return End();
        }

        /// <summary>
        /// Waits for completion of the asynchronous operation and returns the return value
        /// of the operation, or the exception the operation failed with.
        /// </summary>
        /// <returns>Result of the operation.</returns>
        /// <exception cref="InvalidOperationException"><b>End...</b> method was called
        /// multiple times for the same operation.</exception>
        public object End()
        {
            // The flag is set before waiting, so a second End throws even while the first is still
            // blocked.
            if (System.Threading.Interlocked.Exchange(ref endCalledFlag, 1) != 0)
                throw new System.InvalidOperationException(licmh.cubxy(
                    "End{0} can only be called once for each asynchronous operation.", new object[] { operationName }));

            // After Dispose the event is null, and End returns the fields without waiting.
            if (completedEvent != null)
            {
                this.completedEvent.WaitOne();

                this.completedEvent.Close();
            }

            // Callers must test whether the result is an Exception. A method that returns an
            // Exception object looks the same as a failure.
            if (error != null)
                return error;

            return returnValue;
        }

        /// <summary>
        /// Releases the unmanaged resources.
        /// </summary>
        /// <param name="disposing">If set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!IsDisposed)
                {
                    this.completedEvent.Close();
                }
                // Null marks the instance as disposed and makes End skip waiting.
                this.completedEvent = null;
            }
        }

        private void Run(object p0)
        {
            try
            {
                returnValue = invokeMethod.Invoke(invokeTarget, invokeParameters);
            }
            catch (System.Exception ex)
            {
                // TargetInvocationException is unwrapped so End hands back the exception thrown by
                // the target itself. Errors raised by Invoke, such as a wrong argument count, are
                // kept as they are.
                TargetInvocationException target = ex as TargetInvocationException;

                if (target == null || ex.InnerException == null)
                    error = ex;
                else
                    error = ex.InnerException;
            }
            finally
            {
                // The flag and the event are set before the callback, so the callback sees
                // IsCompleted true and can call End without blocking. After Dispose there is no
                // event to set.
                System.Threading.Interlocked.Exchange(ref completedFlag, 1);
                System.Threading.ManualResetEvent completed = completedEvent;
                if (completed != null)
                    completed.Set();

                if (userCallback != null)
                    userCallback(this);
            }
        }

        /// <summary>
        /// Releases all resources used by this class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
    }
}
