using System;
using Rebex.IO;

namespace draralor
{
	/// <summary>
	/// The items a batch operation works on: a <see cref="FileSet"/>, given as it is or built from a path or
	/// mask (the older API), matched against full paths on the side the set belongs to.
	/// </summary>
	internal abstract class umxrb
	{
		private FileSet set;

		protected umxrb(FileSet set)
		{
			this.set = set;
		}

		/// <summary>For a set that <see cref="ipkgo"/> builds from a path or mask of the older API.</summary>
		protected umxrb(bool fromOldApi)
		{
		}

		/// <summary>The directory separators of the side the set belongs to.</summary>
		protected abstract char[] eoabk { get; }

		/// <summary>The directory separator used to build paths on that side.</summary>
		protected abstract string sysog { get; }

		/// <summary>The full path the base path resolves to on its side, once a batch operation has resolved it.</summary>
		internal string ResolvedBasePath { get; set; }

		/// <summary>The set (the filter).</summary>
		public FileSet phhyf
		{
			get { return set; }
		}

		/// <summary>
		/// Builds the set from a path or mask: its directory becomes the base path and its last part the
		/// pattern, selected in the given mode. A path ending with a separator selects the directory's content.
		/// </summary>
		protected void ipkgo(string pathOrMask, TraversalMode mode, TransferAction action)
		{
			int last = pathOrMask.LastIndexOfAny(eoabk);
			string basePath = last < 0 ? "" : pathOrMask.Substring(0, last);
			if (last == 0)
				basePath = sysog;
			set = new FileSet(basePath, pathOrMask.Substring(last + 1), mode);
		}

		/// <summary>
		/// Tells whether the item at the full path matches the set (see <see cref="FileSet.IsMatch"/>); a path
		/// outside the base path never does.
		/// </summary>
		public bool xmfmk(string path, char[] separators, FileSetMatchMode mode)
		{
			string basePath = (ResolvedBasePath ?? set.BasePath).TrimEnd(separators);
			StringComparison comparison = set.IsCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			if (!path.StartsWith(basePath, comparison))
				return false;
			string relative = path.Substring(basePath.Length);
			if (relative.Length > 0 && Array.IndexOf(separators, relative[0]) < 0 && basePath.Length > 0)
				return false;
			return set.IsMatch(relative.Split(separators, StringSplitOptions.RemoveEmptyEntries), mode);
		}

		public override string ToString()
		{
			return set.ToString();
		}
	}
}
