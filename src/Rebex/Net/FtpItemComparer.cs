using System;
using System.ComponentModel;
using Rebex.IO;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a comparer for <see cref="FtpItem"/> instances.
	/// </summary>
	/// <remarks>
	/// Files are always smaller than folders.
	/// </remarks>
	[Obsolete("FtpItemComparer has been deprecated. Please use Rebex.IO.FileSystemItemComparer instead.", false)]
	[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
	public class FtpItemComparer : FileSystemItemComparer
	{
		#region Constructor
		#region FtpItemComparer()
		/// <summary>
		/// Initializes a new instance of the <see cref="FtpItemComparer"/> class.
		/// </summary>
		public FtpItemComparer() : this(FtpItemComparerType.Name)
		{
		}
		#endregion FtpItemComparer()
		#region FtpItemComparer(FtpItemComparerType comparerType)
		/// <summary>
		/// Initializes a new instance of the <see cref="FtpItemComparer"/> class by specifying a comparison type.
		/// </summary>
		/// <param name="comparerType">Comparison type.</param>
		/// <exception cref="InvalidOperationException"><paramref name="comparerType" /> is not a valid <see cref="FtpItemComparer"/> type.</exception>
		public FtpItemComparer(FtpItemComparerType comparerType)
			: this(comparerType, SortingOrder.Ascending)
		{
		}
		#endregion FtpItemComparer(FtpItemComparerType comparerType)
		#region public FtpItemComparer(FtpItemComparerType comparerType, SortingOrder sortOrder)
		/// <summary>
		/// Initializes a new instance of the <see cref="FtpItemComparer"/> class by specifying a comparison type and sorting order.
		/// </summary>
		/// <param name="comparerType">Comparison type.</param>
		/// <param name="sortOrder">Sorting order.</param>
		/// <exception cref="InvalidOperationException"><paramref name="comparerType" /> is not a valid <see cref="FtpItemComparer"/> type.</exception>
		public FtpItemComparer(FtpItemComparerType comparerType, SortingOrder sortOrder)
			: base(TypeTranslate(comparerType), sortOrder)
		{
		}
        #endregion public FtpItemComparer(FtpItemComparerType comparerType, SortingOrder sortOrder)

        /// <summary>
        /// Maps each legacy comparison kind onto the newer enum: Size becomes Length and Date
        /// becomes LastWriteTime.
        /// </summary>
        private static FileSystemItemComparerType TypeTranslate(FtpItemComparerType legacyType)
        {
            switch (legacyType)
            {
                case FtpItemComparerType.Name: return FileSystemItemComparerType.Name;
                case FtpItemComparerType.Size: return FileSystemItemComparerType.Length;
                case FtpItemComparerType.Date: return FileSystemItemComparerType.LastWriteTime;
                case FtpItemComparerType.FileType: return FileSystemItemComparerType.FileType;
                // Any other value, such as an integer cast to the enum, throws here. This happens
                // while the base constructor arguments are evaluated, so no comparer is created.
                default: throw new InvalidOperationException($"Unsupported FtpItemComparerType comparison type '{legacyType}'.");
            }
        }

        #endregion Constructor
    }
}
