using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Rebex.IO;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a collection of FTP items.
	/// </summary>
	/// <seealso cref="FtpFolder"/>
	[Serializable]
	public class FtpItemCollection : FileSystemItemCollection, ICollection<FtpItem>
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FtpItemCollection"/> class.
		/// </summary>
		public FtpItemCollection()
		{
		}
		#region FtpItemCollection(string[] rawList)
		/// <summary>
		/// Initializes a new instance of the <see cref="FtpItemCollection"/> class using raw FTP listing sent by server in response 
		/// to LIST command.
		/// </summary>
		/// <param name="rawList">An array of items that contain raw FTP listing. </param>
		/// <exception cref="ArgumentNullException"><paramref name="rawList"/> is a null reference.</exception>
		public FtpItemCollection(string[] rawList) : this(rawList, FtpListingType.List)
		{
		}
		#endregion FtpItemCollection(string[] rawList)
		#region FtpItemCollection(string[] rawList, FtpListingType listingType)
		/// <summary>
		/// Initializes a new instance of the <see cref="FtpItemCollection"/> class using raw FTP listing.
		/// </summary>
		/// <param name="rawList">An array of items that contain raw FTP listing. </param>
		/// <param name="listingType">Type of the listing.</param>
		/// <exception cref="ArgumentNullException"><paramref name="rawList"/> is a null reference.</exception>
		public FtpItemCollection(string[] rawList, FtpListingType listingType)
		{
			// Checked before the parser is built, so a null array fails with this parameter name
			// and not partway through parsing.
			if (rawList == null)
				throw new ArgumentNullException("rawList");

			// The parser is bound to this instance. Each raw line is handed to it in array order,
			// one call per line.
			var parser = new draralor.FtpItemCollector(this, listingType);
			for (int i = 0; i < rawList.Length; i++)
			{
				parser.ProcessLine(rawList[i]);
			}
		}
		#endregion FtpItemCollection(string[] rawList, FtpListingType listingType)
		#endregion Constructor
		#region Methods
		#region protected override void CheckItem(FileSystemItem item)
		/// <summary>
		/// Called when new items are added to collection.
		/// </summary>
		/// <param name="item">Item to check.</param>
		protected override void CheckItem(FileSystemItem item)
		{
			// Every item added through the base passes this check. That is what keeps the FtpItem
			// casts in GetEnumerator and both indexers valid. A null item also fails the is test.
			if (!(item is FtpItem))
			{
				throw new InvalidOperationException("Only instances of FtpItem can be added to this collection.");
			}
		}
		#endregion protected override void CheckItem(FileSystemItem item)
		#region public FtpItemCollection Clone()
		/// <summary>
		/// Creates a new copy of this <see cref="FtpItemCollection"/> instance.
		/// </summary>
		/// <returns>New instance of a FTP item collection.</returns>
		public FtpItemCollection Clone()
		{
			// The copy is shallow. Both collections hold the same FtpItem instances, so changing
			// an item through one is seen through the other.
			var result = new FtpItemCollection { UsePath = this.UsePath };
			foreach (var item in this)
			{
				result.Add(item);
			}
			return result;
		}
		#endregion public FtpItemCollection Clone()
		#region public IEnumerator<FtpItem> GetEnumerator()
		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="IEnumerator{T}"/> for the FTP item collection.
		/// </returns>
		public new IEnumerator<FtpItem> GetEnumerator()
		{
			// The cast to IEnumerable reaches the base enumerator. A plain foreach over this would
			// bind to this same method and recurse forever.
			foreach (object item in (IEnumerable)this)
			{
				// This cast cannot fail because CheckItem rejects anything that is not an FtpItem.
				yield return (FtpItem)item;
			}
		}
		#endregion public IEnumerator<FtpItem> GetEnumerator()
		#endregion Methods
		#region Base Class Overloads
		#region public void AddRange(IEnumerable<FileSystemItem> collection)
		/// <summary>
		/// Adds file system items to the <see cref="FileSystemItemCollection"/>.
		/// </summary>
		/// <param name="collection">Collection of file system items.</param> 
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new void AddRange(IEnumerable<FileSystemItem> collection)
		{
			base.AddRange(collection);
		}
		#endregion public void AddRange(IEnumerable<FileSystemItem> collection)
		#region Sync Methods
		#region public void CopyTo(Array array, int index)
		/// <summary>
		/// Copies the Collection elements to an existing one-dimensional Array, starting at the specified array index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from Collection.
		/// The Array must have zero-based indexing. </param>
		/// <param name="index">The zero-based index in array at which copying begins. </param>
		/// <exception cref="ArgumentNullException">array is a null reference.-or-An item 
		/// in the collection is a null reference.</exception>
		/// <exception cref="ArgumentOutOfRangeException">index is less than zero. </exception>
		/// <exception cref="ArgumentException">array is multidimensional.-or- index is equal to or greater than 
		/// the length of array.-or-The number of elements in the source FtpItemCollection is greater 
		/// than the available space from index to the end of the destination array.-or-The type of the source 
		/// FtpItemCollection cannot be cast automatically to the type of the destination array.</exception>
		public new void CopyTo(Array array, int index)
		{
			// Locking SyncRoot takes the snapshot and the copy out under the same lock as other
			// code that locks SyncRoot.
			lock (SyncRoot)
			{
				// Copying through a FileSystemItem[] first lets Array.CopyTo check each element
				// against the destination type. So an FtpItem[] or object[] target works, and an
				// incompatible one throws.
				var items = new FileSystemItem[Count];
				base.CopyTo(items, 0);
				items.CopyTo(array, index);
			}
		}
		#endregion public void CopyTo(Array array, int index)
		#region public void CopyTo(FtpItem[] array, int index)
		/// <summary>
		/// Copies the Collection elements to an existing one-dimensional Array, starting at the specified array index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from Collection.
		/// The Array must have zero-based indexing. </param>
		/// <param name="index">The zero-based index in array at which copying begins. </param>
		/// <exception cref="ArgumentNullException">array is a null reference.-or-An item 
		/// in the collection is a null reference.</exception>
		/// <exception cref="ArgumentOutOfRangeException">index is less than zero. </exception>
		/// <exception cref="ArgumentException">array is multidimensional.-or- index is equal to or greater than 
		/// the length of array.-or-The number of elements in the source FtpItemCollection is greater 
		/// than the available space from index to the end of the destination array.-or-The type of the source 
		/// FtpItemCollection cannot be cast automatically to the type of the destination array.</exception>
		public void CopyTo(FtpItem[] array, int index)
		{
			// The cast to Array selects the other overload. Without it this call would bind to
			// itself.
			CopyTo((Array)array, index);
		}
		#endregion public void CopyTo(FtpItem[] array, int index)
		#endregion Sync Methods
		#region insert not allowed
		#region public void Add(FileSystemItem item)
		/// <summary>
		/// Adds an item to the <see cref="FileSystemItemCollection"/>.
		/// </summary>
		/// <param name="item">The object to add to the <see cref="FileSystemItemCollection"/>.</param>
		/// <exception cref="NotSupportedException" accessor=" get ">Underlying collection is read-only.</exception>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new void Add(FileSystemItem item)
		{
			// Hidden from editors; it forwards to the base, which runs CheckItem. Unlike
			// Add(FtpItem), it does no null check of its own.
			base.Add(item);
		}
		#endregion public void Add(FileSystemItem item)

		#region public bool Remove(FileSystemItem item)
		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="FileSystemItemCollection"/>.
		/// </summary>
		/// <param name="item">The object to remove from the <see cref="FileSystemItemCollection"/>.</param>
		/// <returns><see langword="true"/> if item was successfully removed from the <see cref="FileSystemItemCollection"/>;
		/// otherwise,  <see langword="false"/>. This method also returns false if item is not found in the original 
		/// <see cref="FileSystemItemCollection"/>.</returns>
		/// <exception cref="NotSupportedException" accessor=" get ">Underlying collection is read-only.</exception>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new bool Remove(FileSystemItem item)
		{
			return base.Remove(item);
		}
		#endregion public bool Remove(FileSystemItem item)

		#region public bool Contains(FileSystemItem item)
		/// <summary>
		/// Determines whether an element is in the <see cref="FileSystemItemCollection"/>.
		/// </summary>
		/// <param name="item">The object to locate in the <see cref="FileSystemItemCollection"/>.</param>
		/// <returns><see langword="true"/> if item is found in the <see cref="FileSystemItemCollection"/>;
		/// otherwise, <see langword="false"/>.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="item"/> is a null reference.</exception>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new bool Contains(FileSystemItem item)
		{
			// Unlike the base call, a null item throws here rather than returning a result.
			if (item == null)
				throw new ArgumentNullException("item");
			return base.Contains(item);
		}
		#endregion public bool Contains(FileSystemItem item)
		#endregion insert not allowed
		#endregion Base Class Overloads
		#region Add
		#region public void AddRange(IEnumerable<FtpItem> collection)
		/// <summary>
		/// Adds FTP items to the <see cref="FtpItemCollection"/>.
		/// </summary>
		/// <param name="collection">Collection of FTP items.</param>
		/// <exception cref="ArgumentNullException"><paramref name="collection"/> is a null reference.</exception>
		public void AddRange(IEnumerable<FtpItem> collection)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");
			// Null is checked here so the exception names collection and not the argument of Cast.
			base.AddRange(collection.Cast<FileSystemItem>());
		}
		#endregion public void AddRange(IEnumerable<FtpItem> collection)
		#region public void Add(FtpItem item)
		/// <summary>
		/// Adds an item to the <see cref="FtpItemCollection"/>.
		/// </summary>
		/// <param name="item">The object to add to the collection.</param>
		/// <exception cref="ArgumentNullException"><paramref name="item"/> is a null reference.</exception>
		public void Add(FtpItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			base.Add(item);
		}
		#endregion public void Add(FtpItem item)
		#endregion Add
		#region Item Access
		#region public FtpItem this[int index] (get)
		/// <summary>
		/// Gets the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get.</param>
		/// <returns>The element at the specified index.</returns>
		public new FtpItem this[int index]
		{
			get { return (FtpItem)base[index]; }
		}
		#endregion public FtpItem this[int index] (get)
		#region public FtpItem this[string path] (get)
		/// <summary>
		/// Gets the element at the specified path.
		/// </summary>
		/// <param name="path">The path of the item to get.</param>
		/// <returns>
		/// The file system item at the specified path or null reference if path does not exist in the collection.
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="path"/> is a null reference.</exception>
		public new FtpItem this[string path]
		{
			get { return (FtpItem)base[path]; }
		}
		#endregion public FtpItem this[string path] (get)
		#endregion Item Access
		#region Remove
		#region public void Remove(FtpItem item)

		/// <summary>
		/// Removes the first occurrence of a specified object from the <see cref="FtpItemCollection"/>.
		/// </summary>
		/// <param name="item">The object to remove from the collection.</param>
		/// <exception cref="NotSupportedException">Collection is read-only.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="item"/> is a null reference.</exception>
		/// <exception cref="ArgumentException">Collection does not contain the specified item.</exception>
		public void Remove(FtpItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			// A missing item throws, whereas the ICollection<FtpItem>.Remove form returns false.
			if (!base.Remove(item))
				throw new ArgumentException("Collection does not contain the item.");
		}
		#endregion public void Remove(FtpItem item)
		#region public void Remove(int index)
		/// <summary>
		/// This member is obsolete. This member is obsolete. Remove method has been deprecated and will be removed. Use
		/// RemoveAt method instead.
		/// </summary>
		/// <remarks>
		/// This member is obsolete. This member is obsolete. Remove method has been deprecated and will be removed. Use
		/// RemoveAt method instead.
		/// </remarks>
		/// <param name="index">Index of the element to remove.</param>
		/// <exception cref="NotSupportedException">Collection is read-only.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is out of collection bounds.</exception>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("Remove method has been deprecated and will be removed. Use RemoveAt method instead.", true)]
		public new void Remove(int index)
		{
			// The Obsolete attribute is marked as an error, so any caller compiling against this
			// overload fails to build.
			RemoveAt(index);
		}
		#endregion public void Remove(int index)
		#region bool ICollection<FtpItem>.Remove(FtpItem item)
		bool ICollection<FtpItem>.Remove(FtpItem item)
		{
			// The interface contract reports a missing item as false instead of throwing.
			return base.Remove(item);
		}
		#endregion bool ICollection<FtpItem>.Remove(FtpItem item)
		#region public void Remove(string path)
		/// <summary>
		/// Removes the item with the specified path from collection.
		/// </summary>
		/// <param name="path">Name of the item to remove.</param>
		/// <exception cref="ArgumentNullException"><paramref name="path"/> is a null reference.</exception>
		/// <exception cref="ArgumentException"><paramref name="path"/> is empty.-or-There is no item with such 
		/// path in the collection. </exception>
		public void Remove(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			// An empty path is rejected before the lookup, with its own message.
			if (path == String.Empty)
				throw new ArgumentException("Path cannot be empty.", "path");
			if (!base.Remove(path))
				throw new ArgumentException("Collection does not contain the item.", "path");
		}
		#endregion public void Remove(string path)
		#endregion Remove
		#region ICollection interface implementation
		#region public bool Contains(FtpItem item)
		/// <summary>
		/// Determines whether the <see cref="FileSystemItemCollection"/> contains the specific item.
		/// </summary>
		/// <param name="item">The <see cref="FileSystemItem"/> instance to locate in the  <see cref="FileSystemItemCollection"/>.</param>
		/// <returns><see langword="true"/> if item is found in the <see cref="FileSystemItemCollection"/>;
		/// otherwise, <see langword="false"/>.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="item"/> is a null reference.</exception>
		public bool Contains(FtpItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			return base.Contains(item);
		}
		#endregion public bool Contains(FtpItem item)
		#region bool ICollection<FtpItem>.IsReadOnly (get)
		/// <summary>
		/// Tells ICollection&lt;FtpItem&gt; callers that Add and Remove are allowed.
		/// </summary>
		bool ICollection<FtpItem>.IsReadOnly
		{
			get { return false; }
		}
		#endregion bool ICollection<FtpItem>.IsReadOnly (get)
		#region bool IsSynchronized (get)
		/// <summary>
		/// Gets a value indicating whether access to the <see cref="ICollection"/> is synchronized (thread safe). Always false.
		/// </summary>
		public bool IsSynchronized
		{
			// Of the shown members, only CopyTo(Array, int) takes SyncRoot. Callers sharing an
			// instance across threads lock SyncRoot themselves.
			get { return false; }
		}
		#endregion bool IsSynchronized (get)
		#endregion ICollection interface implementation
	}
}
