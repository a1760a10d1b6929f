using System;
using System.Collections;
using System.Collections.Generic;

namespace Rebex.IO
{
	/// <summary>
	/// An ordered collection of file system items, the base of the FTP and SFTP item collections.
	/// Items are looked up by path when <see cref="UsePath"/> is set, otherwise by name.
	/// </summary>
	[Serializable]
	public class FileSystemItemCollection : ICollection
	{
		readonly List<FileSystemItem> items = new List<FileSystemItem>();
		readonly object syncRoot = new object();

		public bool UsePath { get; set; }

		public int Count
		{
			get { return items.Count; }
		}

		public object SyncRoot
		{
			get { return syncRoot; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public FileSystemItem this[int index]
		{
			get { return items[index]; }
		}

		/// <summary>
		/// Gets the item with the given path (or name), or null.
		/// </summary>
		public FileSystemItem this[string path]
		{
			get
			{
				int index = IndexOf(path);
				return index < 0 ? null : items[index];
			}
		}

		/// <summary>
		/// Checks an item before it is added; subclasses accept only their own item type.
		/// </summary>
		protected virtual void CheckItem(FileSystemItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
		}

		public void Add(FileSystemItem item)
		{
			CheckItem(item);
			items.Add(item);
		}

		public void AddRange(IEnumerable<FileSystemItem> collection)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");
			foreach (FileSystemItem item in collection)
				Add(item);
		}

		public bool Remove(FileSystemItem item)
		{
			return items.Remove(item);
		}

		public bool Remove(string path)
		{
			int index = IndexOf(path);
			if (index < 0)
				return false;
			items.RemoveAt(index);
			return true;
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public bool Contains(FileSystemItem item)
		{
			return items.Contains(item);
		}

		public bool Contains(string path)
		{
			return IndexOf(path) >= 0;
		}

		public void Clear()
		{
			items.Clear();
		}

		public void CopyTo(FileSystemItem[] array, int index)
		{
			items.CopyTo(array, index);
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)items).CopyTo(array, index);
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		int IndexOf(string path)
		{
			return items.FindIndex(item => string.Equals(UsePath ? item.Path : item.Name, path, StringComparison.Ordinal));
		}
	}
}
