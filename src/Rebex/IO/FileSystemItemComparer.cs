using System;
using System.Collections;
using System.Collections.Generic;

namespace Rebex.IO
{
	/// <summary>
	/// Compares file system items by one property. FileType puts directories before files and
	/// files before links; equal values are ordered by name.
	/// </summary>
	public class FileSystemItemComparer : IComparer, IComparer<FileSystemItem>
	{
		readonly FileSystemItemComparerType comparerType;
		readonly SortingOrder sortOrder;

		public FileSystemItemComparer(FileSystemItemComparerType comparerType, SortingOrder sortOrder)
		{
			this.comparerType = comparerType;
			this.sortOrder = sortOrder;
		}

		public int Compare(FileSystemItem x, FileSystemItem y)
		{
			int result;
			switch (comparerType)
			{
				case FileSystemItemComparerType.Length: result = x.Length.CompareTo(y.Length); break;
				case FileSystemItemComparerType.LastWriteTime: result = Nullable.Compare(x.LastWriteTime, y.LastWriteTime); break;
				case FileSystemItemComparerType.CreationTime: result = Nullable.Compare(x.CreationTime, y.CreationTime); break;
				case FileSystemItemComparerType.LastAccessTime: result = Nullable.Compare(x.LastAccessTime, y.LastAccessTime); break;
				case FileSystemItemComparerType.FileType: result = Kind(x).CompareTo(Kind(y)); break;
				default: result = 0; break;
			}
			if (result == 0)
				result = string.CompareOrdinal(x.Name, y.Name);
			return sortOrder == SortingOrder.Descending ? -result : result;
		}

		int IComparer.Compare(object x, object y)
		{
			return Compare((FileSystemItem)x, (FileSystemItem)y);
		}

		static int Kind(FileSystemItem item)
		{
			return item.IsLink ? 2 : item.IsDirectory ? 0 : 1;
		}
	}
}
