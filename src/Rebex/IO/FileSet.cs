using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using draralor;

namespace Rebex.IO
{
	/// <summary>
	/// A set of files and directories under a base path, given by include and exclude patterns. A pattern is a
	/// path relative to the base path whose parts may hold the wildcards * and ?; how an included pattern
	/// selects items is told by its <see cref="TraversalMode"/>. An excluded pattern leaves out the items it
	/// matches with all their content.
	/// </summary>
	public class FileSet
	{
		private static readonly char[] Separators = { '/', '\\' };

		private readonly string basePath;
		private readonly List<KeyValuePair<string[], TraversalMode>> included = new List<KeyValuePair<string[], TraversalMode>>();
		private readonly List<string[]> excluded = new List<string[]>();

		/// <summary>
		/// Initializes an empty set under the base path.
		/// </summary>
		public FileSet(string basePath)
		{
			if (basePath == null)
				throw new ArgumentNullException("basePath");
			this.basePath = basePath;
		}

		/// <summary>
		/// Initializes a set under the base path with one pattern included recursively.
		/// </summary>
		public FileSet(string basePath, string pattern)
			: this(basePath, pattern, TraversalMode.Recursive)
		{
		}

		/// <summary>
		/// Initializes a set under the base path with one pattern included in the given mode.
		/// </summary>
		public FileSet(string basePath, string pattern, TraversalMode mode)
			: this(basePath)
		{
			Include(pattern, mode);
		}

		/// <summary>Gets the base path the patterns are relative to.</summary>
		public string BasePath
		{
			get { return basePath; }
		}

		/// <summary>Gets or sets whether the patterns match letter case exactly.</summary>
		public bool IsCaseSensitive { get; set; }

		/// <summary>Includes the items the pattern matches, with all their content.</summary>
		public void Include(string pattern)
		{
			Include(pattern, TraversalMode.Recursive);
		}

		/// <summary>Includes the items the pattern selects in the given mode.</summary>
		public void Include(string pattern, TraversalMode mode)
		{
			included.Add(new KeyValuePair<string[], TraversalMode>(Split(pattern), mode));
		}

		/// <summary>Excludes the items the pattern matches, with all their content.</summary>
		public void Exclude(string pattern)
		{
			excluded.Add(Split(pattern));
		}

		private static string[] Split(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			return path.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// Tells whether the item at the path (relative to the base path) is in the set, or, for
		/// TraverseDirectory, whether the directory at the path may hold items of the set.
		/// </summary>
		public bool IsMatch(string relativePath, FileSetMatchMode mode)
		{
			return IsMatch(Split(relativePath), mode);
		}

		internal bool IsMatch(string[] path, FileSetMatchMode mode)
		{
			foreach (string[] pattern in excluded)
			{
				if (path.Length >= pattern.Length && Matches(path, pattern, pattern.Length))
					return false;
			}
			foreach (KeyValuePair<string[], TraversalMode> rule in included)
			{
				string[] pattern = rule.Key;
				int n = path.Length, m = pattern.Length;
				bool deep = rule.Value == TraversalMode.MatchFilesDeep;
				bool recursive = rule.Value == TraversalMode.Recursive;
				bool match;
				if (mode == FileSetMatchMode.TraverseDirectory)
				{
					// a directory is entered while it lies on the way to the pattern's items, and
					// within a matched directory (Recursive) or below the pattern's directory (MatchFilesDeep)
					int depth = deep ? Math.Min(n, m - 1) : Math.Min(n, m);
					match = Matches(path, pattern, depth) && (n < m || recursive || deep);
				}
				else if (deep)
				{
					match = n >= m && Matches(path, pattern, m - 1) && Segment(pattern[m - 1]).IsMatch(path[n - 1]);
				}
				else
				{
					match = (n == m || (recursive && n > m)) && Matches(path, pattern, m);
				}
				if (match)
					return true;
			}
			return false;
		}

		// whether the first count parts of the path match those of the pattern
		private bool Matches(string[] path, string[] pattern, int count)
		{
			for (int i = 0; i < count; i++)
			{
				if (!Segment(pattern[i]).IsMatch(path[i]))
					return false;
			}
			return true;
		}

		private Regex Segment(string pattern)
		{
			return vcxwq.vrwig(pattern, !IsCaseSensitive);
		}

		/// <summary>
		/// Gets the base path.
		/// </summary>
		public override string ToString()
		{
			return basePath;
		}
	}
}
