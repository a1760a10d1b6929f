using System;
using draralor;

namespace Rebex.IO
{
	/// <summary>
	/// Provides data for the event raised while a batch operation traverses directories.
	/// </summary>
	[Serializable]
	public class TraversingEventArgs : EventArgs
	{
		[NonSerialized]
		private readonly vphmh.Snapshot info;

		internal TraversingEventArgs(object info)
		{
			this.info = (vphmh.Snapshot)info;
		}

		/// <summary>Gets the step of the traversal.</summary>
		public TraversingState State
		{
			get { return (TraversingState)info.State; }
		}
	}
}
