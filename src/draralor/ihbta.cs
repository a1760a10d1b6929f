using System;
using System.Threading;
using Rebex.Net;

namespace draralor
{
	/// <summary>
	/// The IAsyncResult of an asynchronous Ftp or Sftp operation: runs the operation on a pool thread
	/// through the session's dispatcher and keeps its result (ibmcj) or error (weelf).
	/// </summary>
	internal class ihbta : IAsyncResult
	{
		public delegate object AsyncFlowHandler(object session, Enum method, object[] args);

		private readonly AsyncFlowHandler handler;

		private readonly object ftp;

		private readonly AsyncCallback callback;

		private readonly object state;

		private readonly object[] parameters;

		private readonly ManualResetEvent done = new ManualResetEvent(false);

		private volatile bool completed;

		private bool ended;

		public readonly bool IsNonSessionOperation;

		/// <summary>The operation.</summary>
		public readonly Enum dgdjk;

		/// <summary>The operation's context (Sftp: its OperationState).</summary>
		public readonly object nurdz;

		/// <summary>The error the operation ended with, or null.</summary>
		public Exception weelf;

		/// <summary>The operation's result.</summary>
		public object ibmcj;

		/// <summary>Managed id of the thread that runs the operation.</summary>
		public int Thread;

		public ihbta(bool isNonSessionOperation, AsyncFlowHandler handler, object ftp, Enum code, object context, AsyncCallback callback, object state, object[] parameters)
		{
			IsNonSessionOperation = isNonSessionOperation;
			this.handler = handler;
			this.ftp = ftp;
			dgdjk = code;
			nurdz = context;
			this.callback = callback;
			this.state = state;
			this.parameters = parameters;
			Thread = -1;
		}

		public void StartAsyncOperation()
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				Thread = System.Threading.Thread.CurrentThread.ManagedThreadId;
				try
				{
					ibmcj = handler(ftp, dgdjk, parameters);
				}
				catch (Exception ex)
				{
					weelf = ex;
				}
				completed = true;
				done.Set();
				if (callback != null)
					callback(this);
			});
		}

		/// <summary>
		/// Waits for the operation and hands it to its End method, once; the result must come
		/// from this session's Begin call for one of the given operations.
		/// </summary>
		public static ihbta jcdgd(IAsyncResult asyncResult, object ftp, string methodName, Enum[] operations)
		{
			if (asyncResult == null)
				throw new ArgumentNullException("asyncResult");
			ihbta result = asyncResult as ihbta;
			if (result == null || result.ftp != ftp || Array.IndexOf(operations, result.dgdjk) < 0)
				throw new ArgumentException("The IAsyncResult object was not returned from the corresponding Begin" + methodName + " method.", "asyncResult");
			result.done.WaitOne();
			lock (result)
			{
				if (result.ended)
					throw new InvalidOperationException("End" + methodName + " was already called for this IAsyncResult.");
				result.ended = true;
			}
			return result;
		}

		public object AsyncState { get { return state; } }

		public WaitHandle AsyncWaitHandle { get { return done; } }

		public bool CompletedSynchronously { get { return false; } }

		public bool IsCompleted { get { return completed; } }
	}
}
