/*
 * Sets hympc.kdvre and then calls the matching hympc method while holding one lock, so Enable and
 * Disable calls made here cannot interleave their flag write and call.
 */
using System.Threading;

namespace draralor
{
	internal class StateSwitch
	{
		static readonly object SyncRoot = new object();
		public static void Enable()
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter( SyncRoot, ref lockTaken );
				hympc.kdvre = true;
				hympc.paajy();
			}
			finally
			{
				if (lockTaken) Monitor.Exit(SyncRoot);
			}
		}
		public static void Disable()
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter( SyncRoot, ref lockTaken );
				hympc.kdvre = false;
				hympc.dvqqo();
			}
			finally
			{
				if (lockTaken) Monitor.Exit(SyncRoot);
			}
		}
	}
}
