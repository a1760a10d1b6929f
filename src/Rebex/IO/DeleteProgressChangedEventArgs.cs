using System;
using draralor;

namespace Rebex.IO
{
	/// <summary>
	/// Provides data for the progress event of a batch delete.
	/// </summary>
	[Serializable]
	public class DeleteProgressChangedEventArgs : EventArgs
	{
		[NonSerialized]
		private readonly vphmh.Snapshot info;

		internal DeleteProgressChangedEventArgs(object info)
		{
			this.info = (vphmh.Snapshot)info;
		}

		/// <summary>Gets the step of the delete.</summary>
		public DeleteProgressState State
		{
			get { return (DeleteProgressState)info.State; }
		}
	}
}
