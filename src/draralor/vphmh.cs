using Rebex.IO;

namespace draralor
{
	/// <summary>
	/// Builds what a batch operation's event arguments report: the step and a copy of the batch state, taken
	/// when the event is raised.
	/// </summary>
	internal static class vphmh
	{
		internal sealed class Snapshot
		{
			public object State;
			public iifoc Batch;
			public long BytesTransferred;
			public int BytesSinceLastEvent;
		}

		public static object cdubl(TraversingState state, iifoc batchInfo)
		{
			return new Snapshot { State = state, Batch = batchInfo.Clone() };
		}

		public static object qxmjm(TransferProgressState state, iifoc batchInfo, long bytesProcessed, int bytesSinceLastEvent)
		{
			return new Snapshot { State = state, Batch = batchInfo.Clone(), BytesTransferred = bytesProcessed, BytesSinceLastEvent = bytesSinceLastEvent };
		}

		public static object rardt(DeleteProgressState state, iifoc batchInfo)
		{
			return new Snapshot { State = state, Batch = batchInfo.Clone() };
		}
	}
}
