using Rebex.IO;

namespace Rebex.Internal
{
	internal class SftpFileSet : RemoteFileSetBase
	{
		private const string RemoteDirectorySeparator = "/";
		private char[] remoteDirectorySeparators;

		public SftpFileSet(FileSet set)
			: base(set)
		{
		}

		public SftpFileSet(char[] remoteDirectorySeparators, string pathOrMask, TraversalMode traversalMode, TransferAction action, bool fromOldApi)
			: base(fromOldApi)
		{
			// This is assigned before Initialize, so the DirectorySeparators override already
			// returns it if Initialize reads it.
			this.remoteDirectorySeparators = remoteDirectorySeparators;
			Initialize(pathOrMask, traversalMode, action);
			// This is set after Initialize, so matching ignores letter case regardless of what
			// Initialize configured.
			Filter.IsCaseSensitive = false;
		}

		protected override char[] DirectorySeparators => remoteDirectorySeparators;

		protected override string DirectorySeparator => RemoteDirectorySeparator;
	}
}
