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
