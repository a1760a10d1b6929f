using System;
using Rebex.IO;

namespace draralor
{
	/// <summary>
	/// A problem a batch operation met with an item: what happened, to which local and remote item, the
	/// reactions possible, and the one chosen (a handler may change it, and give a new name for Rename).
	/// </summary>
	internal class ykhma
	{
		public TransferAction axkpt;
		public TransferProblemType ProblemType;
		public Exception bupra;
		public string ulnnr;
		public FileSystemItem lcjar;
		public string swevr;
		public FileSystemItem kzbmh;
		public dwyhi uvixe;
		public dwyhi btckf;
		public string pjwyh;

		/// <summary>Whether the reaction is one of the possible ones.</summary>
		public bool udddx(dwyhi reaction)
		{
			return reaction != 0 && (uvixe & reaction) == reaction;
		}

		/// <summary>Refuses a reaction that is not possible.</summary>
		public void ppbdh(dwyhi reaction, string name)
		{
			if (!udddx(reaction))
				throw new ArgumentException(licmh.cubxy("Reaction '{0}' is not possible for this problem.", name), "value");
		}

		/// <summary>Refuses a new name that is empty or holds a path.</summary>
		public void wngro(string newName)
		{
			if (string.IsNullOrEmpty(newName) || newName.IndexOfAny(new[] { '/', '\\' }) >= 0)
				throw new ArgumentException("Invalid file name.", "value");
		}
	}
}
