using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace draralor
{
	/// <summary>
	/// A simpler to use version of a <see cref="Task{TResult}" /> that surfaces only select methods for easy
	/// asynchrous operations.
	/// </summary>
	/// <typeparam name="T0">The return type.</typeparam>
	internal class izqwi<T0>
	{
		#region constructors
		public izqwi()
		{
			completionSource = new TaskCompletionSource<T0>();
			// The strategy is fixed once per T0 when the selector type initializes, so all
			// instances of that T0 share it.
			strategy = CompletionStrategySelector<T0>.Current;
		}

		public static readonly Func<izqwi<T0>> Factory = ()=>new izqwi<T0>();

		#endregion

		#region variables
		/// <summary>
		/// The lower-level TPL object.
		/// </summary>
		private TaskCompletionSource<T0> completionSource;

        /// <summary>
        /// The strategy being used to complete the task.
        /// </summary>
        private readonly edvfw<T0> strategy;
        #endregion

        #region functions

        /// <summary>
        /// Sets the provided exception to the <see cref="Task" />.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns><b>True</b> if the <see cref="Task" /> was opened for setting; otherwise, <b>false</b>.</returns>
        public bool hfrtz( Exception exception )
		{
			return strategy.dxhuz( exception, completionSource );
		}


		/// <summary>
		/// Sets the provided exceptions to the <see cref="Task" />.
		/// </summary>
		/// <param name="exceptions">The exceptions.</param>
		/// <returns><b>True</b> if the <see cref="Task" /> was opened for setting; otherwise, <b>false</b>.</returns>
		public bool TrySetExceptions( IEnumerable<Exception> exceptions )
		{
			return strategy.ximau( exceptions, completionSource );
		}


		/// <summary>
		/// Sets the provided exception to the <see cref="Task" /> and throws an exception if the <see cref="Task" /> 
		/// cannot be set.
		/// </summary>
		/// <param name="exception">The exception.</param>
		public void SetException( Exception exception )
		{
			strategy.lofqg( exception, completionSource );
		}


		/// <summary>
		/// Sets the provided exceptions to the <see cref="Task" /> and throws an exception if the <see cref="Task" /> 
		/// cannot be set.
		/// </summary>
		/// <param name="exceptions">The exceptions.</param>
		public void SetExceptions( IEnumerable<Exception> exceptions )
		{
			strategy.nsoxz( exceptions, completionSource );
		}


		/// <summary>
		/// Sets the provided result to the <see cref="Task" /> and returns a value indicating whether it was successful.
		/// </summary>
		/// <param name="result">The result value.</param>
		/// <returns><b>True</b> if the <see cref="Task" /> was opened for setting; otherwise, <b>false</b>.</returns>
		public bool bqavg( T0 result )
		{
			return strategy.xuhrs( result, completionSource );
		}


		/// <summary>
		/// Sets the provided result to the <see cref="Task" />, throwing an exception if the <see cref="Task" /> 
		/// cannot be set.
		/// </summary>
		/// <param name="result">The result value.</param>
		public void jylhc( T0 result )
		{
			strategy.gqqun( result, completionSource );
		}


		/// <summary>
		/// Cancels the <see cref="Task" /> task, throwing an exception if the <see cref="Task" /> cannot be canceled.
		/// </summary>
		public void SetCanceled()
		{
			strategy.awdnu( completionSource );
		}


		/// <summary>
		/// Cancels the <see cref="Task" /> and returns a value indicating whether it was set.
		/// </summary>
		/// <returns><b>True</b> if operation is canceled; otherwise, <b>false</b>.</returns>
		public bool ftult()
		{
			return strategy.irzip( completionSource );
		}
		#endregion

		#region properties
		/// <summary>
		/// Gets the promised task to complete.
		/// </summary>
		public Task<T0> mcwdm
		{
			// Reset replaces the source, so a Task read before Reset stays tied to the old source.
			get { return completionSource.Task; }
		}
		#endregion

		#region methods
		/// <summary>
		/// Cancels the current task if it is still pending and starts a new one.
		/// </summary>
		public void Reset()
		{
			// The break means the body runs at most once. A pending task is canceled so that code
			// awaiting it does not wait forever, while a finished task keeps its outcome.
			while(!completionSource.Task.IsCompleted)
			{
				completionSource.TrySetCanceled();
				break;
			}

			// Later Set and TrySet calls apply only to this new source.
			completionSource = new TaskCompletionSource<T0>();
		}
		#endregion
	}
}
