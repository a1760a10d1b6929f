using System;
using Rebex.IO;

namespace draralor
{
	/// <summary>
	/// Checks the path of a batch operation against its traversal mode: only the MatchFiles modes
	/// take a mask (wildcards) in the last part of the path.
	/// </summary>
	internal static class upqhc
	{
		private static readonly char[] Wildcards = new char[] { '*', '?' };

		public static void ltlni(string localPath, TraversalMode traversalMode, string paramName)
		{
			eorwz(localPath, traversalMode, new char[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar }, paramName);
		}

		public static void eorwz(string path, TraversalMode traversalMode, char[] separators, string paramName)
		{
			int last = path.LastIndexOfAny(separators);
			if (path.IndexOfAny(Wildcards) <= last && path.IndexOfAny(Wildcards) >= 0)
				throw new ArgumentException("Wildcards are allowed only in the last part of the path.", paramName);
			bool mask = path.IndexOfAny(Wildcards, last + 1) >= 0;
			if (mask && traversalMode != TraversalMode.MatchFilesShallow && traversalMode != TraversalMode.MatchFilesDeep)
				throw new ArgumentException("Wildcards are allowed only with the MatchFilesShallow and MatchFilesDeep traversal modes.", paramName);
		}
	}
}
