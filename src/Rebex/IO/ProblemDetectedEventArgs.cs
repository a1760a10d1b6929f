using System;
using draralor;

namespace Rebex.IO
{
	/// <summary>
	/// Provides data for the event raised when a batch operation meets a problem. A handler may choose another
	/// of the possible reactions, and a new name for Rename.
	/// </summary>
	[Serializable]
	public class ProblemDetectedEventArgs : EventArgs
	{
		[NonSerialized]
		private readonly ykhma problem;
		private ProblemReaction reaction;
		private OverwriteCondition overwriteCondition;

		internal ProblemDetectedEventArgs(object info)
		{
			problem = (ykhma)info;
			vphmh.SplitReaction(problem.btckf, out reaction, out overwriteCondition);
			NewName = problem.pjwyh;
		}

		/// <summary>Gets the kind of problem.</summary>
		public TransferProblemType ProblemType
		{
			get { return problem.ProblemType; }
		}

		/// <summary>Gets the error, if the problem is one.</summary>
		public Exception Exception
		{
			get { return problem.bupra; }
		}

		/// <summary>Gets or sets the reaction; it must be one of the possible ones.</summary>
		public ProblemReaction Reaction
		{
			get { return reaction; }
			set
			{
				problem.ppbdh(vphmh.jdbuq(value, overwriteCondition), value.ToString());
				reaction = value;
			}
		}

		/// <summary>Gets or sets when an Overwrite reaction overwrites.</summary>
		public OverwriteCondition OverwriteCondition
		{
			get { return overwriteCondition; }
			set
			{
				if (reaction == ProblemReaction.Overwrite)
					problem.ppbdh(vphmh.jdbuq(reaction, value), value.ToString());
				overwriteCondition = value;
			}
		}

		/// <summary>Gets or sets the new name of the target for a Rename reaction.</summary>
		public string NewName { get; set; }
	}
}
