using Rebex.IO;

namespace draralor
{
	/// <summary>
	/// An item of a batch operation: the file system item, with the name and the full path it is handled under.
	/// </summary>
	internal class wqgfl
	{
		private readonly FileSystemItem item;
		private readonly string name;
		private readonly string path;

		public wqgfl(FileSystemItem item, string name, string path)
		{
			this.item = item;
			this.name = name;
			this.path = path;
		}

		/// <summary>A directory item for the path (the current directory) that is not asked for.</summary>
		public static wqgfl kxvzd(string path)
		{
			return new wqgfl(kblkh.ohauj(path, path), path, path);
		}

		public FileSystemItem Item
		{
			get { return item; }
		}

		public string Name
		{
			get { return name; }
		}

		public string Path
		{
			get { return path; }
		}

		public bool IsFile
		{
			get { return item.IsFile; }
		}

		public bool IsDirectory
		{
			get { return item.IsDirectory; }
		}

		public bool IsLink
		{
			get { return item.IsLink; }
		}

		/// <summary>The item a followed link points to; null for other items.</summary>
		public FileSystemItem yjusc { get; set; }
	}
}
