using System.Threading;

namespace draralor
{
	class aydhu
	{
		public static bool QueueUserWorkItem(WaitCallback callback, object state)
		{
			// Every exception from the callback is swallowed, so a failing work item cannot end
			// the process; it fails silently.
			return ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					callback(state);
				}
				catch
				{
					// this makes no sense at all but it's better than crashing inside of ThreadPool
				}
			});
		}

		public static bool tgfex(WaitCallback callback)
		{
			return QueueUserWorkItem(callback, null);
		}
	}
}
