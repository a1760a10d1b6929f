/*
 * Implements the completion interface by calling the matching TaskCompletionSource method on the
 * given source. The bool-returning methods use the Try forms, which return false when the task is
 * already completed. The void methods use the Set forms, which throw InvalidOperationException in
 * that case.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace draralor
{
	/// <summary>
	/// Completes tasks directly on the completion source.
	/// </summary>
	/// <typeparam name="T0">The type for the result.</typeparam>
	internal class DirectCompletionStrategy<T0> : edvfw<T0>
	{
        /// <summary>
        /// One shared instance serves every caller of this result type, since the class keeps no
        /// per-task state.
        /// </summary>
        private static edvfw<T0> instance = new DirectCompletionStrategy<T0>();

        public static edvfw<T0> Instance
		{
			get { return instance; }
		}


		public bool xuhrs( T0 value, TaskCompletionSource<T0> task )
		{
			return task.TrySetResult( value );
		}

		public void gqqun( T0 value, TaskCompletionSource<T0> task )
		{
			task.SetResult( value );
		}

		public bool ximau( IEnumerable<Exception> exceptions, TaskCompletionSource<T0> task )
		{
			return task.TrySetException( exceptions );
		}

		public bool dxhuz( Exception exception, TaskCompletionSource<T0> task )
		{
			return task.TrySetException( exception );
		}

		public void nsoxz( IEnumerable<Exception> exceptions, TaskCompletionSource<T0> task )
		{
			task.SetException( exceptions );
		}

		public void lofqg( Exception exception, TaskCompletionSource<T0> task )
		{
			task.SetException( exception );
		}

		public bool irzip( TaskCompletionSource<T0> task )
		{
			return task.TrySetCanceled();
		}

		public void awdnu( TaskCompletionSource<T0> task )
		{
			task.SetCanceled();
		}
	}
}
