using System;
using Rebex.IO;

namespace draralor
{
	/// <summary>
	/// A problem met by a batch transfer: the item concerned, the error, the reactions allowed and
	/// the one chosen (btckf), with a new name (pjwyh) where the reaction renames.
	/// </summary>
	internal class ykhma
	{
		public TransferAction TransferAction;

		public Exception Error;

		public string RemotePath;

		public FileSystemItem RemoteItem;

		public string LocalPath;

		public FileSystemItem LocalItem;

		public dwyhi PossibleActions;

		public dwyhi btckf;

		public string pjwyh;

		public bool IsActionPossible(dwyhi action)
		{
			return action != 0 && (PossibleActions & action) == action;
		}

		public void ValidateAction(dwyhi action, string name)
		{
			if (!IsActionPossible(action))
				throw new ArgumentException("Action '" + name + "' is not possible for this problem.", "value");
		}

		public void ValidateNewName(string name)
		{
			if (string.IsNullOrEmpty(name) || name.IndexOfAny(new char[] { '/', '\\' }) >= 0)
				throw new ArgumentException("Invalid file name.", "value");
		}
	}
}
