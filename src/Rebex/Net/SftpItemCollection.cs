using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Rebex.IO;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a strongly-typed collection of <see cref="SftpItem"/> objects.
	/// </summary>
	[global::System.Serializable]
	public class SftpItemCollection : FileSystemItemCollection, global::System.Collections.ICollection, global::System.Collections.Generic.ICollection<SftpItem>, global::System.Collections.Generic.IEnumerable<SftpItem>, global::System.Collections.IEnumerable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SftpItemCollection"/> class that is empty.
		/// </summary>
		public SftpItemCollection()
            : base()
		{
		}

		/// <summary>
		/// Validates the item.
		/// </summary>
		/// <param name="item">Item to validate.</param>
		protected override void CheckItem(FileSystemItem item)
		{
			// A null item also fails this check, because null is never an SftpItem, so it throws
			// InvalidOperationException.
			if (!(item is SftpItem))
				throw new global::System.InvalidOperationException("Only instances of SftpItem can be added to this collection.");
		}

		/// <summary>
		/// Creates an one-level-deep copy of the current <see cref="SftpItemCollection"/>.
		/// </summary>
		/// <returns>
		/// A one-level-deep copy of the current <see cref="SftpItemCollection"/>.
		/// </returns>
		public SftpItemCollection Clone()
		{
			// One level deep: both collections share the same SftpItem instances, and only UsePath
			// and the membership are copied.
			SftpItemCollection results = new SftpItemCollection();
			results.UsePath = this.UsePath;
			foreach (var value in this)
			{
				results.Add(value);
			}
			return results;
		}

		/// <summary>
		/// Returns the <see cref="SftpItem"/> enumerator for this collection that iterates through a collection of <see cref="SftpItem"/> objects.
		/// </summary>
		/// <returns>An <see cref="IEnumerator{SftpItem}"/> capable of looping through the collection.</returns>
		public new global::System.Collections.Generic.IEnumerator<SftpItem> GetEnumerator()
		{
			return draralor.ssrqg.paajz<SftpItem>(this).GetEnumerator();
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		[Obsolete("GetEnumerator(index, count) has been deprecated and will be removed.", true)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never), global::System.ComponentModel.Browsable(false)]
		public new IEnumerator GetEnumerator(int index, int count)
		{
			// Enumerates a snapshot copy, so later changes to the collection are not seen.
			var arrayList = new ArrayList(this);
			return arrayList.GetEnumerator(index, count);
		}

		/// <summary>
		/// Adds an item to the collection.
		/// </summary>
		/// <param name="item">The item to add to the collection.</param>
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never), global::System.ComponentModel.Browsable(false)]
		public new void Add(FileSystemItem item)
		{
			base.Add(item);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the collection.
		/// </summary>
		/// <param name="item">The object to remove from the collection</param>
		/// <returns><b>true</b> if item was successfully removed from the collection, <b>false</b> if not.</returns>
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never), global::System.ComponentModel.Browsable(false)]
		public new bool Remove(FileSystemItem item)
		{
			return base.Remove(item);
		}

		/// <summary>
		/// Determines whether the collection contains a specific value.
		/// </summary>
		/// <param name="item">The object to locate in the collection.</param>
		/// <returns><b>true</b> if the object is found in the collection, <b>false</b> if not.</returns>
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never), global::System.ComponentModel.Browsable(false)]
		public new bool Contains(FileSystemItem item)
		{
			// Unlike Contains(SftpItem), a null item throws here.
			if (item == null) throw new global::System.ArgumentNullException("item");
			return base.Contains(item);
		}

		/// <summary>
		/// Adds an item to the collection.
		/// </summary>
		/// <param name="item">The item to add to the collection.</param>
		public void Add(SftpItem item)
		{
			if (item == null) throw new global::System.ArgumentNullException("item");
			base.Add(item);
		}

		/// <summary>
		/// Adds the each item in a collection to the end of the collection.
		/// </summary>
		/// <param name="collection">The collection whose items should be added to the end of the <see cref="FileSystemItemCollection"/>.</param>
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never), global::System.ComponentModel.Browsable(false)]
		public new void AddRange(IEnumerable<FileSystemItem> collection)
		{
			base.AddRange(collection);
		}

		/// <summary>
		/// Adds the each item in a collection to the end of the collection.
		/// </summary>
		/// <param name="collection">The collection whose items should be added to the end of the <see cref="FileSystemItemCollection"/>.</param>
		public void AddRange(IEnumerable<SftpItem> collection)
		{
			if (collection == null) throw new global::System.ArgumentNullException("collection");
			// Cast wraps the sequence lazily; the elements are read only when the base AddRange
			// enumerates it.
			base.AddRange(collection.Cast<FileSystemItem>());
		}

		/// <summary>
		/// Removes a specific item from the collection.
		/// </summary>
		/// <param name="item">The item to remove from the collection.</param>
		/// <exception cref="ArgumentNullException">Item is null.</exception>
		/// <exception cref="ArgumentException">Item can not be found in the collection.</exception>
		public void Remove(SftpItem item)
		{
			if (item == null) throw new global::System.ArgumentNullException("item");
			// Unlike the ICollection<SftpItem>.Remove form, a missing item is an error here.
			if (!base.Remove(item)) throw new global::System.ArgumentException("Collection does not contain the item.");
		}

		/// <summary>
		/// Removes an item at a specified index.
		/// </summary>
		/// <param name="index">The index of the item to remove.</param>
		[global::System.Obsolete("Remove method has been deprecated and will be removed. Use RemoveAt method instead.", true)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never), global::System.ComponentModel.Browsable(false)]
		public new void Remove(int index)
		{
			this.RemoveAt(index);
		}

		bool global::System.Collections.Generic.ICollection<SftpItem>.Remove(SftpItem item)
		{
			// Keeps the interface contract of returning false for a missing item instead of
			// throwing.
			return base.Remove(item);
		}

		/// <summary>
		/// Removes the a specific path from the current collection. The behavior changes depending on the value of <see cref="FileSystemItemCollection.UsePath"/> property.
		/// </summary>
		/// <param name="path">The path to remove from the collection.</param>
		public void Remove(string path)
		{
			if (path == null) throw new global::System.ArgumentNullException("path");
			// Whether path matches full paths or names depends on UsePath. A path that matches
			// nothing throws.
			if (path == String.Empty) throw new global::System.ArgumentException("Path cannot be empty.", "path");
			if (!base.Remove(path)) throw new global::System.ArgumentException("Collection does not contain the item.", "path");
		}

		/// <summary>
		/// Returns the item at the specified index.
		/// </summary>
		/// <param name="index">Index of the item to return.</param>
		/// <returns>The item at specified index.</returns>
		public new SftpItem this[int index]
		{
			get { return (SftpItem)base[index]; }
		}

		/// <summary>
		/// Returns the item at the specified path.
		/// </summary>
		/// <param name="path">Path of the item to return.</param>
		/// <returns>The item at specified path. If the path is not found in this collection, <b>null</b> is returned.</returns>
		public new SftpItem this[string path]
		{
			// A path that is not found yields null, and casting null does not throw.
			get { return (SftpItem)base[path]; }
		}

		bool global::System.Collections.Generic.ICollection<SftpItem>.IsReadOnly
		{
			get { return false; }
		}

		/// <summary>Copies the elements of a collection to an array, starting at a particular array index.</summary>
		/// <param name="array">Target Array.</param>
		/// <param name="index">Start index at Target Array.</param>
		public void CopyTo(global::System.Array array, int index)
		{
			// The lock is released only if Monitor.Enter actually acquired it.
			bool lockTaken = false;
			object syncRoot = this.SyncRoot;
			try
			{
				global::System.Threading.Monitor.Enter(syncRoot, ref lockTaken);

				// The items are copied into a FileSystemItem[] first and then into the target.
				// Array.CopyTo casts each element, so an SftpItem[] or object[] target works.
				FileSystemItem[] items = new Rebex.IO.FileSystemItem[this.Count];
				base.CopyTo(items, 0);
				items.CopyTo(array, index);
			}
			finally
			{
				if (lockTaken)
				{
					global::System.Threading.Monitor.Exit(syncRoot);
				}
			}
		}

		/// <summary>Copies the collection to an array, starting at a particular array index.</summary>
		/// <param name="array">Target Array.</param>
		/// <param name="index">Start index at Target Array.</param>
		public void CopyTo(SftpItem[] array, int index)
		{
			// The cast routes to the Array overload. Without it, the call would resolve to this
			// same method and recurse forever.
			this.CopyTo((Array)array, index);
		}

		/// <summary>
		/// Determines whether a value is in the collection.
		/// </summary>
		/// <param name="item">The object to locate in the collection.</param>
		/// <returns>
		/// true if item is found in the collection; otherwise, false.
		/// </returns>
		public bool Contains(SftpItem item)
		{
			return base.Contains(item);
		}

		/// <summary>
		/// Gets a value that indicates whether access to the collection is thread-safe. (always false for this collection)
		/// </summary>
		/// <returns>
		/// false.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public new bool IsSynchronized
		{
			get { return false; }
		}

		/// <summary>
		/// Removes the specified wildcard from a full path and returns Regex according to the removed wildcard.
		/// </summary>
		/// <param name="path">Full path (path including a wildcard).</param>
		/// <param name="rx">Wildcard Regex.</param>
		/// <param name="win32">Wildcard matching option passed to the Regex builder.</param>
		/// <returns>The path without the wildcard part.</returns>
		internal static string gngub(string path, out global::System.Text.RegularExpressions.Regex rx, bool win32)
		{
			rx = null;

			// find first '*' or '?'
			int index = draralor.licmh.uuzpf(path, draralor.vcxwq.fgylx);

			// With no wildcard, rx stays null and the path is returned unchanged.
			if (index < 0)
			{
				// no * or ?, return full path
				return path;
			}

			int delimLoc = path.LastIndexOf('/');

			if (index < delimLoc)
			{
				// wildcard is not last part of the path
				throw new ArgumentException("Illegal characters in path.", "path");
			}

			// A bare pattern such as "*.txt" returns "" and matches the whole pattern.
			if (delimLoc < 0)
			{
				// no directory name, just filename, regex will be performed on all results
				rx = draralor.vcxwq.vrwig(path, win32);
				return "";
			}

			// cut the path part and compile wildcard regex
			rx = draralor.vcxwq.vrwig(path.Substring(delimLoc + 1), win32);

			if (delimLoc == 0) delimLoc = 1;
			return path.Substring(0, delimLoc);
		}
	}
}
