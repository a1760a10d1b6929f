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
	
		/// <summary>
		/// The batch's percentage for the phase the step belongs to: nothing is processed while the
		/// hierarchy is being retrieved, all once the operation is completed.
		/// </summary>
		public static int tckxu(TransferAction action, jabzs step, int percentage)
		{
			switch (step)
			{
				case jabzs.gwanv:
				case jabzs.wqpbz:
				case jabzs.jnxwv:
				case jabzs.rmvva:
					return 0;
				case jabzs.rephl:
					return 100;
				default:
					return percentage;
			}
		}

		/// <summary>The info of the problem event.</summary>
		public static object kdbtp(ykhma problem)
		{
			return problem;
		}

		/// <summary>The reaction a problem handler chose, as the engine takes it.</summary>
		public static dwyhi jdbuq(ProblemReaction reaction, OverwriteCondition condition)
		{
			switch (reaction)
			{
				case ProblemReaction.Skip: return dwyhi.Skip;
				case ProblemReaction.Retry: return dwyhi.Retry;
				case ProblemReaction.Resume: return dwyhi.Resume;
				case ProblemReaction.Rename: return dwyhi.Rename;
				case ProblemReaction.Overwrite:
					switch (condition)
					{
						case OverwriteCondition.Older: return dwyhi.OverwriteIfOlder;
						case OverwriteCondition.DifferentSize: return dwyhi.OverwriteIfDifferentSize;
						case OverwriteCondition.DifferentChecksum: return dwyhi.OverwriteIfDifferentChecksum;
						default: return dwyhi.Overwrite;
					}
				default: return dwyhi.Fail;
			}
		}

		/// <summary>The reverse of jdbuq.</summary>
		internal static void SplitReaction(dwyhi value, out ProblemReaction reaction, out OverwriteCondition condition)
		{
			condition = OverwriteCondition.None;
			switch (value)
			{
				case dwyhi.Skip: reaction = ProblemReaction.Skip; break;
				case dwyhi.Retry: reaction = ProblemReaction.Retry; break;
				case dwyhi.Resume: reaction = ProblemReaction.Resume; break;
				case dwyhi.Rename: reaction = ProblemReaction.Rename; break;
				case dwyhi.Overwrite: reaction = ProblemReaction.Overwrite; break;
				case dwyhi.OverwriteIfOlder: reaction = ProblemReaction.Overwrite; condition = OverwriteCondition.Older; break;
				case dwyhi.OverwriteIfDifferentSize: reaction = ProblemReaction.Overwrite; condition = OverwriteCondition.DifferentSize; break;
				case dwyhi.OverwriteIfDifferentChecksum: reaction = ProblemReaction.Overwrite; condition = OverwriteCondition.DifferentChecksum; break;
				default: reaction = ProblemReaction.Fail; break;
			}
		}
	}
}
