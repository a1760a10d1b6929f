using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace draralor
{
	internal static class hympc
	{
		public const int UnobservedHandlerNotRegistered = 0;
		public const int UnobservedHandlerRegistered = 1;

		static hympc()
		{
			unobservedHandlerState = 0;
			unobservedExceptionCount = 0;
			// These shared completed tasks must be created before handler registration only in the
			// sense that all fields are set before anything else can run; registration runs last
			// and swallows its own failures.
			completedTask = pmnhe<object>(null);
			zeroTask = pmnhe<int>(0);
			trueTask = pmnhe<bool>(true);
			falseTask = pmnhe<bool>(false);
			cancelCompletionSource = state => ((TaskCompletionSource<object>)state).TrySetCanceled();
			disposeState = (_, state) => ((IDisposable)state).Dispose();
			completeCompletionSource = state => ((TaskCompletionSource<object>)state).TrySetResult(null);
			// Handling starts enabled; setting this false after the type is initialized does not
			// remove an already attached handler, but makes IsUnobservedHandlerRegistered report
			// false.
			kdvre = true;
			paajy();
		}

		private static int unobservedHandlerState;
		private static readonly Action<object> cancelCompletionSource;
		private static readonly Action<Task, object> disposeState;
		private static readonly TimerCallback completeCompletionSource;
		private static bool unobservedExceptionHandlingEnabled;

		public static bool kdvre
		{
			get
			{
				return unobservedExceptionHandlingEnabled;
			}
			set
			{
				unobservedExceptionHandlingEnabled = value;
			}
		}

		public static Task Run(Action action)
		{
			// TaskScheduler.Default is given explicitly so the work runs on the thread pool rather
			// than on whatever scheduler is current for the caller.
			return Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
		}
		public static Task Run(Action<object> action, object state)
		{
			return Task.Factory.StartNew(action, state, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
		}
		public static Task<TResult> xjrif<TResult>(Func<TResult> function)
		{
			return Task.Factory.StartNew(function, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
		}
		public static Task<TResult> ylndk<TResult>(Func<object, TResult> function, object state)
		{
			return Task.Factory.StartNew(function, state, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
		}
		public static System.Threading.Tasks.Task FromException(System.Exception exception)
		{
			return FromException<object>(exception);
		}
		public static Task<TResult> FromException<TResult>(System.Exception exception)
		{
			var a = new TaskCompletionSource<TResult>();
			// The exception is stored as given; the task faults with it as its only inner
			// exception.
			a.SetException(exception);
			return a.Task;
		}
		public static Task<TResult> pmnhe<TResult>(TResult result)
		{
			var a = new TaskCompletionSource<TResult>();
			a.SetResult(result);
			return a.Task;
		}

        private static int unobservedExceptionCount;
        /// <summary>Gets the number of unobserved task exceptions that have been handled by the time of the call.</summary>
        public static int UnobservedExceptionCount { get { return unobservedExceptionCount; } }

        static readonly Task completedTask;
        /// <summary>Gets a task that's already been completed successfully.</summary>
        public static Task gsqfc { get { return completedTask; } }

        static readonly Task<int> zeroTask;
        /// <summary>Gets a <see cref="Task{Int32}"/> that's already been completed successfully with a result of 0.</summary>
        public static Task<int> ypsgs { get { return zeroTask; } }

        static readonly Task<bool> trueTask;
        /// <summary>Gets a <see cref="Task{Boolean}"/> that's already been completed successfully with a result of true.</summary>
        public static Task<bool> TrueTask { get { return trueTask; } }

        static readonly Task<bool> falseTask;
        /// <summary>Gets a <see cref="Task{Boolean}"/> that's already been completed successfully with a result of false.</summary>
        public static Task<bool> FalseTask { get { return falseTask; } }

        /// <summary>Gets whether the handler for unobserved task exceptions is enabled and registered.</summary>
        public static bool IsUnobservedHandlerRegistered
        {
            // CompareExchange with equal compare and new values (-1, -1) never changes the state;
            // it is used as an interlocked read of the current value.
            get { return kdvre && Interlocked.CompareExchange(ref unobservedHandlerState, -1, -1) == 1; }
        }

        public static Task lwjdz { get { return gsqfc; } }
		/// <summary>
		/// Creates a <see cref="Task"/> that will complete after a time delay.
		/// </summary>
		/// <param name="milliseconds">The number of milliseconds to wait before completing the returned task, or -1 to wait indefinitely.</param>
		/// <returns>A <see cref="Task"/> that represents the time delay.</returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// The <paramref name="milliseconds"/> argument must be non-negative or -1.
		/// </exception>
		/// <remarks>
		/// After the specified time delay, the <see cref="Task"/> completes in RanToCompletion state.
		/// </remarks>
		public static Task Delay(Int32 milliseconds)
		{
			var tcs = new TaskCompletionSource<object>();
			if (milliseconds == 0) {
				tcs.SetResult(null);
				return tcs.Task;
			}
			if (milliseconds > 0) {
				// Timer failures fault the returned task instead of leaving it pending.
				vcxwq.wuajg(() => tcs.SetResult(null), ex => tcs.SetException(ex), milliseconds);
				return tcs.Task;
			}
			if (milliseconds != -1)
				throw zjdis.cpbwk("milliseconds", milliseconds, "Invalid value.");
			// For -1 the task never completes; unlike the overload with a token, nothing can end
			// it.
			return tcs.Task;
		}
		/// <summary>
		/// Creates a <see cref="Task"/> that will complete after a time delay.
		/// </summary>
		/// <param name="milliseconds">The number of milliseconds to wait before completing the returned task, or -1 to wait indefinitely.</param>
		/// <param name="cancellationToken">A <see cref="CancellationToken"/> that may be used
		/// to cancel the task before the time delay has expired.</param>
		/// <returns>A <see cref="Task"/> that represents the time delay.</returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// The <paramref name="milliseconds"/> argument must be non-negative or -1.
		/// </exception>
		/// <remarks>
		/// <para>
		/// If the cancellation token is signaled before the specified time delay, then the <see cref="Task"/> completes
		/// in the Canceled state before the time delay has expired.
		/// </para>
		/// <para>
		/// After the specified time delay, the <see cref="Task"/> completes in RanToCompletion state.
		/// </para>
		/// </remarks>
		public static Task Delay(int milliseconds, System.Threading.CancellationToken cancellationToken)
		{
			// Zero returns the shared completed task even when the token is already canceled.
			if (milliseconds == 0)
				return completedTask;
			var tcs = new TaskCompletionSource<object>();
			// Registered before the timer starts, so a token that is already canceled cancels the
			// task immediately; TrySetCanceled and TrySetResult let the timer and the token race
			// without throwing.
			var registration = cancellationToken.Register(cancelCompletionSource, tcs);
			tcs.Task.ContinueWith(_ => registration.Dispose(), TaskScheduler.Default);
			if (milliseconds > 0) {
				// One-shot timer: period -1 disables repeating, so the callback fires once after
				// the delay.
				var timer = new Timer(completeCompletionSource, tcs, milliseconds, -1);
				// The continuation disposes the timer once the task finishes, whether by the timer
				// or by cancellation.
				return izmys.hyffs(tcs.Task, disposeState, timer);
			}
			if (milliseconds != -1)
				throw zjdis.cpbwk("milliseconds", milliseconds, "Invalid value.");
			return tcs.Task;
		}
		/// <summary>Creates a Task that represents the completion of all of the supplied tasks.</summary>
		/// <param name="tasks">The tasks from which to create the new Task.</param>
		/// <returns>The new Task.</returns>
		public static System.Threading.Tasks.Task WhenAll(System.Collections.Generic.IEnumerable<System.Threading.Tasks.Task> tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAllCore<object>(tasks);
		}
		/// <summary>Creates a Task that represents the completion of all of the supplied tasks.</summary>
		/// <param name="tasks">The tasks from which to create the new Task.</param>
		/// <returns>The new Task.</returns>
		public static Task<TResult[]> WhenAll<TResult>(System.Collections.Generic.IEnumerable<Task<TResult>> tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAllCore<TResult>(tasks.Cast<Task>());
		}
		/// <summary>Creates a Task that represents the completion of all of the supplied tasks.</summary>
		/// <param name="tasks">The tasks from which to create the new Task.</param>
		/// <returns>The new Task.</returns>
		public static System.Threading.Tasks.Task awpho(params System.Threading.Tasks.Task[] tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAllCore<object>(tasks);
		}
		/// <summary>Creates a Task that represents the completion of all of the supplied tasks.</summary>
		/// <param name="tasks">The tasks from which to create the new Task.</param>
		/// <returns>The new Task.</returns>
		public static Task<TResult[]> WhenAll<TResult>(params Task<TResult>[] tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAllCore<TResult>(tasks);
		}

		/// <summary>Creates a Task that represents the completion of one of the supplied tasks.</summary>
		/// <param name="tasks">The tasks from which to create the new Task.</param>
		/// <returns>The new Task.</returns>
		public static Task<Task> WhenAny(System.Collections.Generic.IEnumerable<System.Threading.Tasks.Task> tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAnyCore(tasks);
		}
		/// <summary>Creates a Task that represents the completion of one of the supplied tasks.</summary>
		/// <param name="tasks">The tasks from which to create the new Task.</param>
		/// <returns>The new Task.</returns>
		public static Task<Task<TResult>> WhenAny<TResult>(System.Collections.Generic.IEnumerable<Task<TResult>> tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAnyCore(tasks);
		}
		/// <summary>Creates a Task that represents the completion of one of the supplied tasks.</summary>
		/// <param name="tasks">The tasks from which to create the new Task.</param>
		/// <returns>The new Task.</returns>
		public static Task<Task> WhenAny(params System.Threading.Tasks.Task[] tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAnyCore(tasks);
		}
		/// <summary>Creates a Task that represents the completion of one of the supplied tasks.</summary>
		/// <param name="tasks">The tasks from which to create the new Task.</param>
		/// <returns>The new Task.</returns>
		public static Task<Task<TResult>> WhenAny<TResult>(params Task<TResult>[] tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAnyCore(tasks);
		}
		/// <summary>Creates a Task that represents the completion of one of the supplied tasks.</summary>
		/// <param name="tasks">The tasks from which to create the new Task.</param>
		/// <returns>The new Task.</returns>
		internal static Task<TTaskResult> WhenAnyCore<TTaskResult>(System.Collections.Generic.IEnumerable<TTaskResult> tasks)
			where TTaskResult : Task
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");

			var tcs = new TaskCompletionSource<TTaskResult>();
			var completeCount = 0;
			var taskList = new System.Collections.Generic.List<TTaskResult>();
			var toRet = 0;
			foreach (TTaskResult t in tasks) {
				if (t == null) throw new ArgumentException("Null task was specified.");
				// A task already complete at enumeration time wins at once, so later tasks in the
				// sequence are neither validated nor enumerated, and a null after it is not
				// rejected.
				if (t.IsCompleted) {
					tcs.SetResult(t);
					return tcs.Task;
				} else {
					taskList.Add(t);
					toRet++;
				}
			}
			// Reached only when the sequence is empty, since any completed task returns early
			// above.
			if (toRet == 0) throw new ArgumentException("No tasks specified.", "tasks");

			foreach (var t in taskList)
				izmys.oqyyh(t, _ => {
					// Only the first continuation to run sees 1; later ones skip, because
					// SetResult would throw on a second call.
					if (Interlocked.Increment(ref completeCount) == 1)
						tcs.SetResult(t);
				});

			return tcs.Task;
		}
		/// <summary>Creates a Task that represents the completion of all of the supplied tasks.</summary>
		/// <param name="tasks">The tasks from which to create the new Task.</param>
		/// <returns>The new Task.</returns>
		internal static Task<TResult[]> WhenAllCore<TResult>(System.Collections.Generic.IEnumerable<System.Threading.Tasks.Task> tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");

			var taskIncompleteList = new System.Collections.Generic.List<Task>();
			var taskList = new System.Collections.Generic.List<Task>();
			foreach (var t in tasks) {
				if (t == null) throw new ArgumentException("Null task was specified.");
				if (!t.IsCompleted) taskIncompleteList.Add(t);

				taskList.Add(t);
			}
			// An empty sequence is rejected rather than producing an already completed task.
			if (taskList.Count == 0) throw new ArgumentException("No tasks specified.", "tasks");

			var tcs = new TaskCompletionSource<TResult[]>();
			var count = taskIncompleteList.Count;
			// All tasks were already complete, so the result is set synchronously from the
			// list collected above.
			if (count == 0) SetFromCompletedTasks<TResult>(tcs, taskList);
			else {
				foreach (var t in taskIncompleteList) {
					izmys.oqyyh(t, _ => {
						// Each incomplete task decrements once; only the last one to finish
						// reaches zero, so the result is set exactly once, from the full list in
						// input order.
						if (Interlocked.Decrement(ref count) == 0)
							SetFromCompletedTasks<TResult>(tcs, taskList);
					});
				}
			}

			return tcs.Task;
		}

		private static void SetFromCompletedTasks<TResult>(TaskCompletionSource<TResult[]> completionSource, System.Collections.Generic.IEnumerable<Task> tasks)
		{
			// A fault takes precedence over a cancellation: with one faulted and one canceled
			// task, the result is faulted with only the faulted tasks' first inner exceptions.
			var exceptions = tasks.Where(_ => _.IsFaulted).ToArray();
			if (exceptions.Any())
				completionSource.SetException(exceptions.Select(_ => _.Exception.InnerException));
			else if (tasks.Any(_ => _.IsCanceled))
				completionSource.SetCanceled();
			else
				completionSource.SetResult(tasks.Select(_ => GetResultOrDefault<TResult>(_)).ToArray());
		}

		/// <summary>
		/// Non-generic tasks in the set contribute default(TResult), e.g. null for object in the
		/// untyped WhenAll.
		/// </summary>
		private static TResult GetResultOrDefault<TResult>(Task completedTask)
		{
			Task<TResult> task = completedTask as Task<TResult>;
			return task != null ? task.Result : default(TResult);
		}
		/// <summary>Provides a BeginX method for a method of the form "Result Func()".</summary>
		/// <typeparam name="TResult">The result type.</typeparam>
		/// <param name="function">The function to invoke asynchronously.</param>
		/// <param name="callback">The optional asynchronous callback.</param>
		/// <param name="state">The state to store in the returned task.</param>
		/// <returns>An IAsyncResult to represent the started operation.</returns>
		public static IAsyncResult Begin<TResult>(Func<TResult> function, AsyncCallback callback, object state)
		{
			if (function == null)
				throw new ArgumentNullException("action");
			// The state is passed to StartNew so the returned task's AsyncState is the caller's
			// state, as the Begin/End pattern expects.
			Task<TResult> toRet = ylndk<TResult>(_ => function(), state);
			if (callback != null)
				izmys.oqyyh(toRet, _ => callback(toRet));
			return toRet;
		}
		/// <summary>Provides an EndX method for a method of the form "Result Func()".</summary>
		/// <typeparam name="TResult">The result type.</typeparam>
		/// <param name="asyncResult">The IAsyncResult returned from the BeginX.</param>
		/// <returns>The result of the asynchronous computation.</returns>
		public static TResult End<TResult>(IAsyncResult asyncResult)
		{
			if (asyncResult == null)
				throw new ArgumentNullException("asyncResult");

			var p = asyncResult as Task<TResult>;
			if (p == null)
				throw new ArgumentException(licmh.cubxy("The IAsyncResult object supplied to End{0} was not returned from the corresponding Begin{0} method on this class.", ""));

			return izmys.rsvfq<TResult>(p);
		}

		public static Task<TResult> xccza<TInnerResult, TResult>(this Task<TInnerResult> task)
			where TInnerResult : TResult
		{
			var tcs = new TaskCompletionSource<TResult>();
			izmys.oqyyh(task, _ => {
				switch (_.Status) {
					case TaskStatus.Canceled:
						tcs.SetCanceled();
						break;

					case TaskStatus.RanToCompletion:
						// Task.Result is read only after RanToCompletion, so it does not block or
						// throw here.
						tcs.SetResult(task.Result);
						break;

					case TaskStatus.Faulted:
						// Only the first inner exception is kept; other inner exceptions of an
						// AggregateException are dropped.
						tcs.SetException(task.Exception.InnerException);
						break;

					default:
						throw new InvalidOperationException("Unexpected task status.");
				}
			});
			return tcs.Task;
		}

		public static Task<TR> FromAsync<TR>(Action<AsyncCallback> beginFunc, Func<IAsyncResult, TR> endFunc)
		{
			if (beginFunc == null) throw new ArgumentNullException("beginFunc");
			if (endFunc == null) throw new ArgumentNullException("endFunc");

			var tcs = new TaskCompletionSource<TR>();
			try {
				beginFunc(new AsyncCallback(ar => {
					try {
						// Exceptions from endFunc fault the task instead of escaping on the
						// callback thread.
						tcs.SetResult(endFunc(ar));
					} catch (Exception e) {
						tcs.SetException(e);
					}
				}));
			} catch (Exception exc) {
				// If beginFunc throws synchronously, the exception is carried by the returned task
				// rather than thrown to the caller.
				tcs.SetException(exc);
			}
			return tcs.Task;
		}
		/// <summary>Returns a Task that will complete as canceled when a cancellation token is canceled.</summary>
		/// <param name="token">The token.</param>
		/// <returns>A canceled task.</returns>
		public static System.Threading.Tasks.Task FromCanceled(System.Threading.CancellationToken token)
		{
			return FromCanceled<object>(token);
		}
		/// <summary>Returns a Task that will complete as canceled when a cancellation token is canceled.</summary>
		/// <param name="token">The token.</param>
		/// <returns>A canceled task.</returns>
		public static Task<T> FromCanceled<T>(System.Threading.CancellationToken token)
		{
			// The token must already be canceled; this creates a canceled task immediately and
			// does not wait for the token.
			if (!token.IsCancellationRequested) throw new ArgumentOutOfRangeException("ct", "Cancellation has not been requested.");
			var tcs = new TaskCompletionSource<T>();
			tcs.SetCanceled();
			return tcs.Task;
		}
		/// <summary>Checks whether the Parallel type is present while the SortVersion type is not.</summary>
		/// <returns>Whether unobserved task exceptions need to be handled.</returns>
		[System.Security.SecuritySafeCritical]
		public static bool RequiresUnobservedExceptionHandling()
		{
			try {
				// True only when Parallel exists and SortVersion does not, i.e. on a runtime where
				// tasks exist but SortVersion is absent; any failure to probe types means no
				// handling.
				return
					Type.GetType("System.Threading.Tasks.Parallel", false) != null &&
					Type.GetType("System.Globalization.SortVersion", false) == null;
			} catch (Exception)
			{
				return false;
			}
		}
		[System.Security.SecuritySafeCritical]
		public static void paajy()
		{
			try {
				if (!kdvre || !RequiresUnobservedExceptionHandling()) return;
				if (TryMarkRegistered()) TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
			} catch (Exception) {
			} // ignore failures due to partial trust and such
		}
		/// <summary>Removes the handler for unobserved task exceptions.</summary>
		[System.Security.SecuritySafeCritical]
		public static void dvqqo()
		{
			try {
				// Does not check the enabled flag, so the handler can be removed even after
				// handling was disabled.
				if (!RequiresUnobservedExceptionHandling()) return;
				if (TryMarkUnregistered()) TaskScheduler.UnobservedTaskException -= OnUnobservedTaskException;
			} catch (Exception) {
			} // ignore failures due to partial trust and such
		}

		private static void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
		{
			Interlocked.Increment(ref unobservedExceptionCount);
			// Marking the exception observed keeps it from being escalated; each one is counted
			// first.
			e.SetObserved();
		}

		private static bool TryMarkRegistered()
		{
			var originalValue = Interlocked.CompareExchange(ref unobservedHandlerState, 1, 0);
			// Succeeds only for the caller that moves the state from 0 to 1, so concurrent or
			// repeated registration attaches the event handler at most once.
			return originalValue == 0;
		}

		private static bool TryMarkUnregistered()
		{
			var originalValue = Interlocked.CompareExchange(ref unobservedHandlerState, 0, 1);
			// Succeeds only for the caller that moves the state from 1 to 0, so the handler is
			// detached at most once and never when it was not attached.
			return originalValue == 1;
		}
	}
}
