/*
 * Subclass of umxrb with a fixed "/" for sysog and separators for eoabk; its second constructor
 * takes those separators and sets phhyf.IsCaseSensitive to false.
 */
using Rebex;
using Rebex.IO;

namespace draralor
{
	internal class ygftc : umxrb
	{
		private char[] remoteDirectorySeparatorChars;

		public ygftc(FileSet set) : base(set)
		{ }

		//special constructor for old API compatibility
		public ygftc(char[] remoteDirectorySeparators, string pathOrMask, TraversalMode mode, TransferAction action, bool fromOldApi) : base(fromOldApi)
		{
			remoteDirectorySeparatorChars = remoteDirectorySeparators;
			ipkgo(pathOrMask, mode, action);
			phhyf.IsCaseSensitive = false;
		}

		/// <summary>
		/// Null after the FileSet constructor, since only the second constructor assigns the field.
		/// </summary>
		protected override char[] eoabk => remoteDirectorySeparatorChars;

		protected override string sysog => "/";
	}
}
