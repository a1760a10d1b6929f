using System;
using System.Threading;
using System.Threading.Tasks;

namespace Rebex.Net
{
	/// <summary>
	/// The IAsyncResult of an asynchronous Scp operation: runs the operation as a task and keeps
	/// its result or the error it ended with.
	/// </summary>
	internal class AsyncResult : IAsyncResult
	{
		public delegate object Invoker(object instance, Enum operation, object[] args);

		private readonly Invoker invoker;
		private readonly object instance;
		private readonly Enum operation;
		private readonly AsyncCallback callback;
		private readonly object callerState;
		private readonly object[] args;
		private Task<object> task;
		private int ended;

		public readonly bool Abortable;

		/// <summary>The operation's own state (an OperationState), or null.</summary>
		public readonly object State;

		public AsyncResult(bool abortable, Invoker invoker, object instance, Enum operation, object state, AsyncCallback callback, object callerState, object[] args)
		{
			Abortable = abortable;
			this.invoker = invoker;
			this.instance = instance;
			this.operation = operation;
			State = state;
			this.callback = callback;
			this.callerState = callerState;
			this.args = args;
		}

		public void Start()
		{
			task = Task.Run(() => invoker(instance, operation, args));
			if (callback != null)
				task.ContinueWith(t => callback(this), TaskScheduler.Default);
		}

		/// <summary>The error the operation ended with, or null.</summary>
		public Exception Exception
		{
			get { return task.IsFaulted ? task.Exception.InnerException : null; }
		}

		/// <summary>The operation's result.</summary>
		public object Result
		{
			get { return task.IsFaulted ? null : task.Result; }
		}

		/// <summary>
		/// Waits for the operation and hands it to its End method, once; the result must come from
		/// this instance's Begin call for one of the given operations.
		/// </summary>
		public static AsyncResult Verify(IAsyncResult asyncResult, object instance, string endMethodName, Enum[] operations)
		{
			if (asyncResult == null)
				throw new ArgumentNullException("asyncResult");
			AsyncResult result = asyncResult as AsyncResult;
			if (result == null || result.instance != instance || Array.IndexOf(operations, result.operation) < 0)
				throw new ArgumentException("The IAsyncResult object was not returned from the corresponding Begin" + endMethodName + " method.", "asyncResult");
			if (Interlocked.Exchange(ref result.ended, 1) != 0)
				throw new InvalidOperationException("End" + endMethodName + " was already called for this IAsyncResult.");
			result.AsyncWaitHandle.WaitOne();
			return result;
		}

		public object AsyncState { get { return callerState; } }

		public WaitHandle AsyncWaitHandle { get { return ((IAsyncResult)task).AsyncWaitHandle; } }

		public bool CompletedSynchronously { get { return false; } }

		public bool IsCompleted { get { return task.IsCompleted; } }
	}
}
