using Rebex.IO;

namespace draralor
{
	internal class scqtq : umxrb
	{
		private const string RemoteDirectorySeparator = "/";
		private char[] remoteDirectorySeparators;

		public scqtq(FileSet set)
			: base(set)
		{
		}

		public scqtq(char[] remoteDirectorySeparators, string pathOrMask, TraversalMode traversalMode, TransferAction action, bool fromOldApi)
			: base(fromOldApi)
		{
			// This is assigned before ipkgo, so the eoabk override already
			// returns it if ipkgo reads it.
			this.remoteDirectorySeparators = remoteDirectorySeparators;
			ipkgo(pathOrMask, traversalMode, action);
			// This is set after ipkgo, so matching ignores letter case regardless of what
			// ipkgo configured.
			phhyf.IsCaseSensitive = false;
		}

		protected override char[] eoabk => remoteDirectorySeparators;

		protected override string sysog => RemoteDirectorySeparator;
	}
}
