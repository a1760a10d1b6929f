using System;

namespace Rebex.IO
{
	/// <summary>
	/// Provides data for the event raised when a batch operation meets a problem.
	/// </summary>
	[Serializable]
	public class ProblemDetectedEventArgs : EventArgs
	{
		[NonSerialized]
		private readonly object info;

		internal ProblemDetectedEventArgs(object info)
		{
			this.info = info;
		}
	}
}
