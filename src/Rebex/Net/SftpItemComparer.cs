using System;
using Rebex.IO;

namespace Rebex.Net
{
	/// <summary>
	/// Compares two objects and returns a value indicating whether
	/// one is less than, equal to, or greater than the other.
	/// This class can be used to sort generic collections that are derived
	/// from <see cref="SftpItemCollection"/>.
	/// </summary>
	/// <seealso cref="SftpItemComparerType"/>
	[global::System.Obsolete("SftpItemComparer has been deprecated. Please use Rebex.IO.FileSystemItemComparer instead.")]
	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never), global::System.ComponentModel.Browsable(false)]
	public class SftpItemComparer : global::Rebex.IO.FileSystemItemComparer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SftpItemComparer"/> class with the specified type of
		/// comparison and the default sort order (<see cref="SortingOrder.Ascending"/>).
		/// </summary>
		public SftpItemComparer()
			: this(SftpItemComparerType.Name)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SftpItemComparer"/> class with the specified type of
		/// comparison and the default sort order (<see cref="SortingOrder.Ascending"/>).
		/// </summary>
		/// <param name="comparerType">Type of comparison to perform.</param>
		public SftpItemComparer(SftpItemComparerType comparerType)
			: this(comparerType, SortingOrder.Ascending)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SftpItemComparer"/> class with the specified type of comparison and sort order.
		/// </summary>
		/// <param name="comparerType">Type of comparison to perform.</param>
		/// <param name="sortOrder">Sort order to use (ascending, descending).</param>
		public SftpItemComparer(SftpItemComparerType comparerType, SortingOrder sortOrder)
			: base(SftpItemComparer.ToFileSystemItemComparerType(comparerType), sortOrder)
		{
		}

		/// <summary>
		/// Converts the SftpItemComparerType to the FileSystemItemComparerType value.
		/// </summary>
		/// <param name="comparerType">Type of the comparer.</param>
		/// <returns>The corresponding enum value.</returns>
		private static FileSystemItemComparerType ToFileSystemItemComparerType(SftpItemComparerType comparerType)
		{
			// Maps the old enum names onto the new ones: Size becomes Length, and the Date values
			// become the matching time fields. This runs inside the constructor chain, so an
			// unsupported value fails at construction rather than during a sort.
			switch (comparerType)
			{
				case SftpItemComparerType.Name:
					return FileSystemItemComparerType.Name;

				case SftpItemComparerType.Size:
					return FileSystemItemComparerType.Length;

				case SftpItemComparerType.DateCreated:
					return FileSystemItemComparerType.CreationTime;

				case SftpItemComparerType.DateModified:
					return FileSystemItemComparerType.LastWriteTime;

				case SftpItemComparerType.DateAccessed:
					return FileSystemItemComparerType.LastAccessTime;

				case SftpItemComparerType.FileType:
					return FileSystemItemComparerType.FileType;

				default:
					// Any value without a mapping, such as an undefined enum number, throws
					// InvalidOperationException.
					throw new InvalidOperationException(draralor.licmh.cubxy("Unsupported SftpItemComparerType comparison type '{0}'.", comparerType));
			}
		}
	}
}
