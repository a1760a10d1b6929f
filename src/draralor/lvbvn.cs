using System;
using System.Threading;

namespace draralor
{
	/// <summary>
	/// Hands the session's events to the synchronization context the session was created on:
	/// dtjeu without waiting, ufsrq waiting for the handler.
	/// </summary>
	internal class lvbvn
	{
		private readonly SynchronizationContext context;

		public lvbvn(SynchronizationContext context)
		{
			this.context = context;
		}

		/// <summary>
		/// Captures the current thread's synchronization context; null when it has none.
		/// </summary>
		public static lvbvn diwun()
		{
			SynchronizationContext current = SynchronizationContext.Current;
			return current == null ? null : new lvbvn(current);
		}

		public void dtjeu<T>(Action<T> handler, T args)
		{
			context.Post(delegate { handler(args); }, null);
		}

		public void ufsrq<T>(Action<T> handler, T args)
		{
			context.Send(delegate { handler(args); }, null);
		}
	}
}
