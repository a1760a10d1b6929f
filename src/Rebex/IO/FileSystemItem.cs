using System;

namespace Rebex.IO {
	/// <summary>
	/// The attribute is not inherited, so each derived class needs its own attribute and
	/// serializable fields to be serialized.
	/// </summary>
	[Serializable]
	public abstract class FileSystemItem 
	{

		/// <summary>
		/// Gets the size of the file.
		/// </summary>
		/// <value>
		/// The size of the file.
		/// </value>
		public abstract Int64 Length { get; }

		/// <summary>
		/// Gets the date and time when the common file system entry was most recently modified.
		/// </summary>
		/// <value>
		/// The last write time.
		/// </value>
		public Nullable<DateTime> LastWriteTime {
			// Every read calls the getter again and nothing is cached, so an override decides
			// whether values can change between reads.
			get { return GetLastWriteTime(); }
		}

		/// <summary>
		/// Gets the date and time when the common file system entry was most recently accessed.
		/// </summary>
		/// <value>
		/// The last access time.
		/// </value>
		public Nullable<DateTime> LastAccessTime {
			get { return GetLastAccessTime(); }
		}

		/// <summary>
		/// Gets the date and time when the common file system entry was created.
		/// </summary>
		/// <value>
		/// The creation time.
		/// </value>
		public Nullable<DateTime> CreationTime {
			get { return GetCreationTime(); }
		}

		/// <summary>
		/// These back the public time properties, and a null result passes through to callers
		/// unchanged.
		/// </summary>
		protected abstract Nullable<DateTime> GetLastWriteTime();

		protected abstract Nullable<DateTime> GetLastAccessTime();

		protected abstract Nullable<DateTime> GetCreationTime();

		/// <summary>
		/// Gets a value indicating whether the common file system entry is a file.
		/// </summary>
		/// <value>
		/// true if the common file system entry is a file; otherwise, false.
		/// </value>
		public abstract Boolean IsFile { get; }

		/// <summary>
		/// Gets a value indicating whether the common file system entry is a directory.
		/// </summary>
		/// <value>
		/// true if the common file system entry is a directory; otherwise, false.
		/// </value>
		public abstract Boolean IsDirectory { get; }
		/// <summary>
		/// Gets a value indicating whether the common file system entry is a link.
		/// </summary>
		/// <value>
		/// true if the common file system entry is a link; otherwise, false.
		/// </value>
		public abstract Boolean IsLink { get; }

		/// <summary>
		/// Gets name of the common file system entry. If this instance refers to a root directory,
		/// the <see cref="FileSystemItem.Name"/> property returns resource name.
		/// </summary>
		/// <value>
		/// The name of the common file system entry.
		/// </value>
		public abstract String Name { get; }

		/// <summary>
		/// Gets the path of the common file system entry. The path must be absolute and in the form
		/// <c>/dir/subdir/name</c>.
		/// </summary>
		/// <value>
		/// The path of the common file system entry.
		/// </value>
		public abstract String Path { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="FileSystemItem"/> class.
		/// </summary>
		protected FileSystemItem()		{		}	}
}
