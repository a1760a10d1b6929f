/*
 * Holds shared constants for dataflow nodes: eight numeric states from StateNone (0) to
 * StateFaulted (7), message texts and format strings, plus a process-wide id counter.
 */
using System.Threading;

namespace draralor
{
	internal abstract class DataflowNode
	{
		/// <summary>
		/// Interlocked.Increment keeps ids unique across threads; since lastId starts at 0, the
		/// first call returns 1.
		/// </summary>
		protected static int NextId()
		{
			return Interlocked.Increment(ref DataflowNode.lastId);
		}

		public const string CriticalErrorFormat = "Critical dataflow error - {0}. Next node {1} is completed.";

		public const int StateNone = 0;

		public const int StateCreated = 1;

		public const int StateStarting = 2;

		public const int StateRunning = 3;

		public const int StateStopping = 4;

		public const int StateStopped = 5;

		public const int StateCompleted = 6;

		public const int StateFaulted = 7;

		public const string StartFailedMessage = "Could not start node. ";

		public const string StopFailedMessage = "Could not stop node. Ensure that node was started. ";

		public const string AddItemFailedMessage = "Could not add item. Node does not running.";

		public const string NodeNameFormat = "Node: - Id: #{0}";

		private static int lastId;
	}
}
