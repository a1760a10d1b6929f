using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Permissions;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Describes file or folder in FTP server.
	/// </summary>
	/// <remarks>
	/// <see cref="FtpItem"/> provides information about files, directories and their
	/// attributes.
	/// </remarks>
	[Serializable]
	public class FtpItem : Rebex.IO.FileSystemItem
	{
		/// <summary>
		/// Allows custom parsing of the item intercepting the built-in functionality while
		/// retrieving directory listings.
		/// </summary>
		/// <remarks>
		/// It allows you to modify built-in functionality to parse item, skip item from
		/// result, or use your own algorithms for item parsing. If an event is
		/// not handled, the built-in parsing algorithm is used.
		/// </remarks>
		public static event EventHandler<FtpItemParseEventArgs> ItemParse;

		string name;
		string path;
		long size;
		FtpItemType type;
		/// <summary>
		/// This flag is set independently of type. IsLink is true when either of them marks a link,
		/// so an item typed File or Directory can still be a link.
		/// </summary>
		bool isSymlink;
		DateTime lastModified;
		/// <summary>
		/// This is false when the listing supplied no time. In that case lastModified holds a
		/// placeholder, and only GetLastWriteTime checks this flag.
		/// </summary>
		bool parsedModified;
		DateTime? creationTime;

		internal ucosz system;
		FtpItemPermissions? permissions;
		string owner;
		string group;
		string symlinkTarget;

		/// <summary>
		/// Gets the name of the item (file or folder).
		/// </summary>
		/// <remarks>
		/// The <see cref="FtpItem.Name"/> property value resembles the <see cref="System.IO.FileSystemInfo.Name"/> or <see cref="Rebex.IO.FileSystemItem.Name"/> property value.
		/// </remarks>
		public override string Name
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// Gets the path of the item (file or folder).
		/// </summary>
		/// <remarks>
		/// The <see cref="FtpItem.Path"/> property value resembles the <see cref="System.IO.FileSystemInfo.FullName"/> or <see cref="Rebex.IO.FileSystemItem.Path"/> property value.
		/// </remarks>
		public override string Path
		{
			get
			{
				return path;
			}
		}

		/// <summary>
		/// Gets the type of the item (file or folder).
		/// </summary>
		/// <remarks>
		/// The <see cref="FtpItem.Type"/> property value resembles the <see cref="System.IO.FileSystemInfo.Attributes"/> property value.
		/// </remarks>
		public FtpItemType Type
		{
			get
			{
				return this.type;
			}
		}

		/// <summary>
		/// Gets the symlink path of the item.
		/// </summary>
		public string SymlinkPath
		{
			get
			{
				return this.symlinkTarget;
			}
		}

		/// <summary>
		/// Gets the size, in bytes, of the file.
		/// </summary>
		/// <remarks>
		/// The <see cref="FtpItem.Size"/> property value resembles the <see cref="System.IO.FileInfo.Length"/> property value.
		/// </remarks>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Size property has been deprecated. Please use Length property instead.")]
		public long Size
		{
			get { return this.Length; }
		}

		/// <summary>
		/// Gets the size, in bytes, of the file.
		/// </summary>
		/// <remarks>
		/// The <see cref="FtpItem.Length"/> property value resembles the <see cref="System.IO.FileInfo.Length"/> property value.
		/// </remarks>
		public override long Length
		{
			get
			{
				return size;
			}
		}

		/// <summary>
		/// Gets value indicating whether the path is a folder.
		/// </summary>
		/// <remarks>
		/// The <see cref="FtpItem.IsDirectory"/> property value resembles the <see cref="System.IO.FileAttributes.Directory"/> flag
		/// of the <see cref="System.IO.FileSystemInfo.Attributes"/> property value.
		/// </remarks>
		/// <seealso cref="FtpItem.IsFile"/>
		/// <seealso cref="FtpItem.IsLink"/>
		public override bool IsDirectory
		{
			get
			{
				return type == FtpItemType.Directory;
			}
		}

		/// <summary>
		/// Gets value indicating whether the path is a file.
		/// </summary>
		/// <remarks>
		/// The <see cref="FtpItem.IsFile"/> property value resembles the <see cref="System.IO.FileAttributes.Normal"/> flag
		/// of the <see cref="System.IO.FileSystemInfo.Attributes"/> property value.
		/// </remarks>
		/// <seealso cref="FtpItem.IsDirectory"/>
		/// <seealso cref="FtpItem.IsLink"/>
		public override bool IsFile
		{
			get
			{
				return type == FtpItemType.File;
			}
		}

		/// <summary>
		/// Gets value indicating whether the FTP item is a symbolic link.
		/// </summary>
		/// <remarks>
		/// The <see cref="FtpItem.IsLink"/> property value resembles the <see cref="System.IO.FileAttributes.ReparsePoint"/>
		/// flag of the <see cref="System.IO.FileSystemInfo.Attributes"/> property value.
		/// </remarks>
		/// <seealso cref="FtpItem.IsDirectory"/>
		/// <seealso cref="FtpItem.IsFile"/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("IsSymlink property has been deprecated. Please use IsLink property instead.", true)]
		public bool IsSymlink
		{
			get { return IsLink; }
		}

		/// <summary>
		/// Gets value indicating whether the FTP item is a symbolic link.
		/// </summary>
		/// <remarks>
		/// The <see cref="FtpItem.IsLink"/> property value resembles the <see cref="System.IO.FileAttributes.ReparsePoint"/>
		/// flag of the <see cref="System.IO.FileSystemInfo.Attributes"/> property value.
		/// </remarks>
		/// <seealso cref="FtpItem.IsDirectory"/>
		/// <seealso cref="FtpItem.IsFile"/>
		public override bool IsLink
		{
			get
			{
				return type == FtpItemType.Symlink || this.isSymlink;
			}
		}

		/// <summary>
		/// Gets the most recent date and time that the file or directory was modified.
		/// </summary>
		/// <remarks>The <see cref="FtpItem.Modified"/> property value resembles the <see cref="System.IO.FileSystemInfo.LastWriteTime"/> property value.</remarks>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public DateTime Modified
		{
			get
			{
				// Unlike LastWriteTime this never returns null. Without a listing time it gives
				// the local time at which the item was constructed.
				return lastModified;
			}
		}

		/// <summary>
		/// Provides Last Write Time if supplied by the server within the listing. Otherwise returns null.
		/// </summary>
		protected override DateTime? GetLastWriteTime()
		{
			if ( parsedModified == false )
				return null;
			return lastModified;
		}

		/// <summary>
		/// Provides Last Access Time if supplied by the server within the listing. Otherwise returns null.
		/// </summary>
		protected override DateTime? GetLastAccessTime()
		{
			return null;
		}

		/// <summary>
		/// Provides Creation Time if supplied by the server within the listing. Otherwise returns null.
		/// </summary>
		protected override DateTime? GetCreationTime()
		{
			return creationTime;
		}

		/// <summary>
		/// Gets Last Write Time if supplied by the server within the listing. Otherwise returns null.
		/// </summary>
		public new DateTime? LastWriteTime
		{
			get
			{
				return base.LastWriteTime;
			}
		}

		/// <summary>
		/// Gets Last Access Time if supplied by the server within the listing. Otherwise returns null.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new DateTime? LastAccessTime
		{
			get
			{
				return base.LastAccessTime;
			}
		}

		/// <summary>
		/// Gets Creation Time if supplied by the server within the listing. Otherwise returns null.
		/// </summary>
		public new DateTime? CreationTime
		{
			get
			{
				return base.CreationTime;
			}
		}

		internal ucosz fsoyr
		{
			get { return this.system; }
			set { this.system = value; }
		}

		/// <summary>
		/// Gets <see cref="FtpItemPermissions"/> flags if supplied by the server within the listing. Otherwise returns null.
		/// </summary>
		public FtpItemPermissions? Permissions
		{
			get { return this.permissions; }
		}

		/// <summary>
		/// Gets the owner of the file or folder.
		/// </summary>
		public string Owner
		{
			get { return this.owner; }
		}

		/// <summary>
		/// Gets the group of the file or folder.
		/// </summary>
		public string Group
		{
			get { return this.group; }
		}

		/// <summary>
		/// Every public constructor goes through here and passes the file name as the path too, so
		/// both must be non-empty. symlinkPath may be null but not empty, size must be zero or
		/// more, and type must be a declared FtpItemType member.
		/// </summary>
		internal FtpItem(ucosz system, string path, string filename, long size,
			FtpItemType type, bool isSymlink, DateTime? lastModified, DateTime? creationTime, string symlinkPath, FtpItemPermissions? permissions, string owner, string group)
		{
			if ( path == null )
				throw new ArgumentNullException("path");
			if ( path.Length == 0 )
				throw new ArgumentException("Path cannot be empty.", "path");

			if ( filename == null )
				throw new ArgumentNullException("filename");
			if ( filename.Length == 0 )
				throw new ArgumentException("String cannot have zero length.", "filename");

			if ( symlinkPath != null )
			{
				if ( symlinkPath.Length == 0 )
					throw new ArgumentException("String cannot have zero length.", "symlinkPath");
			}

			if ( size < 0 )
				throw draralor.zjdis.cpbwk("size", size, "Argument is out of range of valid values.");

			// This rejects integers cast to FtpItemType that match no declared member.
			if ( !Enum.IsDefined(typeof(FtpItemType), type) )
				throw draralor.zjdis.cpbwk("type", type, "Argument is out of range of valid values.");

			this.system = system;
			this.path = path;
			this.name = filename;
			this.size = size;
			this.type = type;
			this.isSymlink = isSymlink;

			if ( lastModified != null )
			{
				this.lastModified = lastModified.Value;
				this.parsedModified = true;
			}
			else
			{
				// This is the local time at construction, not server time. parsedModified marks it
				// as a placeholder.
				this.lastModified = DateTime.Now;
				this.parsedModified = false;
			}

			// Stored as given. Every public constructor passes null here.
			this.creationTime = creationTime;

			this.symlinkTarget = symlinkPath;
			this.permissions = permissions;
			this.owner = owner;
			this.group = group;
		}

		/// <summary>
		/// Creates instance of the <see cref="FtpItem"/> class with specified parameters.
		/// </summary>
		/// <param name="filename">Filename or folder name.</param>
		/// <param name="type">Type of the item.</param>
		/// <param name="size">Size of the file. For folders, zero should be used.</param>
		public FtpItem(string filename, long size, FtpItemType type) : this(ucosz.jwjtq, filename,
			filename, size, type, false, null, null, null, null, null, null)
		{
		}

		/// <summary>
		/// Creates instance of the <see cref="FtpItem"/> class with specified parameters.
		/// </summary>
		/// <param name="filename">Filename or folder name.</param>
		/// <param name="type">Type of the item.</param>
		/// <param name="size">Size of the file. For folders, zero should be used.</param>
		/// <param name="lastModified">Last modified time of file or folder.</param>
		/// <param name="symlinkPath">If the item is symbolic link, this parameter should
		/// contain path referenced by the symbolic link. For other types this parameter
		/// should be <b>null</b>.</param>
		public FtpItem(string filename, long size, FtpItemType type, DateTime lastModified,
			string symlinkPath)
			: this(ucosz.jwjtq, filename, filename, size, type, false, lastModified,
				null, symlinkPath, null, null, null)
		{
		}

		/// <summary>
		/// Creates instance of the <see cref="FtpItem"/> class with specified parameters.
		/// </summary>
		/// <param name="filename">Filename or folder name.</param>
		/// <param name="type">Type of the item.</param>
		/// <param name="size">Size of the file. For folders, zero should be used.</param>
		/// <param name="lastModified">Last modified time of file or folder.</param>
		/// <param name="symlinkPath">If the item is symbolic link, this parameter should
		/// contain path referenced by the symbolic link. For other types this parameter
		/// should be <b>null</b>.</param>
		/// <param name="permissions">File/Folder permissions, if known. Otherwise null.</param>
		/// <param name="owner">File/folder owner, if known. Otherwise null.</param>
		/// <param name="group">File/folder group, if known. Otherwise null.</param>
		public FtpItem(string filename, long size, FtpItemType type, DateTime lastModified,
			string symlinkPath, FtpItemPermissions? permissions, string owner, string group)
			: this(ucosz.jwjtq, filename, filename, size, type, false, lastModified,
				null, symlinkPath, permissions, owner, group)
		{
		}

		/// <summary>
		/// Creates instance of the <see cref="FtpItem"/> class with specified parameters.
		/// </summary>
		/// <param name="path">Path of the file or folder.</param>
		/// <param name="filename">Filename or folder name.</param>
		/// <param name="type">Type of the item.</param>
		/// <param name="size">Size of the file. For folders, zero should be used.</param>
		public FtpItem(string path, string filename, long size, FtpItemType type)
			: this(ucosz.jwjtq, path, filename, size, type, false, null, null, null, null, null, null)
		{
		}

		/// <summary>
		/// Creates instance of the <see cref="FtpItem"/> class with specified parameters.
		/// </summary>
		/// <param name="path">Path of the file or folder.</param>
		/// <param name="filename">Filename or folder name.</param>
		/// <param name="type">Type of the item.</param>
		/// <param name="size">Size of the file. For folders, zero should be used.</param>
		/// <param name="lastModified">Last modified time of file or folder.</param>
		/// <param name="symlinkPath">If the item is symbolic link, this parameter should
		/// contain path referenced by the symbolic link. For other types this parameter
		/// should be <b>null</b>.</param>
		public FtpItem(string path, string filename, long size, FtpItemType type, DateTime lastModified,
			string symlinkPath) : this(ucosz.jwjtq, path, filename, size, type, false, lastModified, null, symlinkPath, null, null, null)
		{
		}

		/// <summary>
		/// Creates instance of the <see cref="FtpItem"/> class with specified parameters.
		/// </summary>
		/// <param name="path">Path of the file or folder.</param>
		/// <param name="filename">Filename or folder name.</param>
		/// <param name="type">Type of the item.</param>
		/// <param name="size">Size of the file. For folders, zero should be used.</param>
		/// <param name="lastModified">Last modified time of file or folder.</param>
		/// <param name="symlinkPath">If the item is symbolic link, this parameter should
		/// contain path referenced by the symbolic link. For other types this parameter
		/// should be <b>null</b>.</param>
		/// <param name="permissions">File/Folder permissions, if known. Otherwise null.</param>
		/// <param name="owner">File/folder owner, if known. Otherwise null.</param>
		/// <param name="group">File/folder group, if known. Otherwise null.</param>
		public FtpItem(string path, string filename, long size, FtpItemType type, DateTime lastModified,
			string symlinkPath, FtpItemPermissions? permissions, string owner, string group
			) : this(ucosz.jwjtq, path, filename, size, type, false, lastModified, null, symlinkPath, permissions, owner, group)
		{
		}

		/// <summary>
		/// The target is overwritten without the constructor's checks, so null or empty values are
		/// accepted here.
		/// </summary>
		internal void popnq(string target)
		{
			this.symlinkTarget = target;
		}

		/// <summary>
		/// path keeps p exactly as given, and only name is derived from it. p must not be null. A p
		/// of zero or one character is its own name, so "/" gives the name "/".
		/// </summary>
		internal void uxmxw(string p, char[] trimChars)
		{
			path = p;
			if ( p.Length <= 1 )
			{
				name = p;
				return;
			}

			// Taken from the untrimmed path because trimming may remove it. A path made only of
			// trim characters, such as "///" with '/' trimmed, gets this character as its name.
			char root_char = p[0];

			//trimming path
			while ( true )
			{
				// Trailing trim characters are dropped on every pass, so the name taken below
				// never ends in one.
				p = p.TrimEnd(trimChars);
				if ( p.Length <= 1 )
				{
					//root or blank
					name = root_char.ToString();
					return;
				}

				// When draralor.licmh.uuzpf gives a negative index, the whole trimmed text becomes
				// the name.
				int index = draralor.licmh.uuzpf(p, trimChars);
				if ( index < 0 )
				{
					name = p;
					return;
				}

				name = p.Substring(index + 1);

				// A segment of exactly "." is cut off together with the character at index, and
				// the loop runs again on what is left. The comparison is ordinal, so ".." is kept
				// as a name.
				if ( name.Equals(".", StringComparison.Ordinal) )
				{
					p = p.Substring(0, index);
				}
				else
				{
					break;
				}
			}
		}

		/// <summary>
		/// Both values are set as given, with no checks and no trimming.
		/// </summary>
		internal void pwznu(string p, string filename)
		{
			path = p;
			name = filename;
		}

		/// <summary>
		/// Parses single directory entry returned by FTP server using built-in
		/// rules.
		/// </summary>
		/// <param name="rawLine">The raw line.</param>
		/// <returns>Parsed <see cref="FtpItem">FTP item</see> object is returned if
		/// the input string is a valid directory entry. If input string could not
		/// be recognized, <b>null</b> is returned.</returns>
		public static FtpItem Parse(string rawLine)
		{
			// Uses the List listing type with no settings.
			return jnkxq(rawLine, null);
		}

		internal static FtpItem jnkxq(string rawLine, FtpSettings settings)
		{
			return osjee(rawLine, FtpListingType.List, settings);
		}

		/// <summary>
		/// Parses single directory entry returned by FTP server using built-in
		/// rules.
		/// </summary>
		/// <param name="rawLine">The raw line.</param>
		/// <param name="listingType">Type of the listing.</param>
		/// <returns>Parsed <see cref="FtpItem">FTP item</see> object is returned if
		/// the input string is a valid directory entry. If input string could not
		/// be recognized, <b>null</b> is returned.</returns>
		public static FtpItem Parse(string rawLine, FtpListingType listingType)
		{
			return osjee(rawLine, listingType, null);
		}

		internal static FtpItem osjee(string rawLine, FtpListingType listingType, FtpSettings settings)
		{
			// The built-in result may be null for an unrecognised line. ItemParse handlers still
			// see that case and can supply an item.
			FtpItem ret_val = draralor.teqos.hkojk(rawLine, listingType, settings);

			// ItemParse is static, so one handler applies to every parse in the process. That
			// covers the public overloads and the internal calls that carry settings.
			if ( ItemParse != null )
			{
				FtpItemParseEventArgs parse_args = new FtpItemParseEventArgs(rawLine, ret_val);
				ItemParse(null, parse_args);
				// A handler that sets Item to null drops the line, even if the built-in parser
				// recognised it.
				if ( parse_args.Item == null )
					return null;
				// When the handler supplies a different item than the built-in result, that item's
				// system is overwritten with ucosz.ylbzd, whatever it was built with. An unchanged
				// item keeps its own value.
				if ( parse_args.Item != ret_val )
				{
					parse_args.Item.system = ucosz.ylbzd;
				}
				return parse_args.Item;
			}

			return ret_val;
		}

		/// <summary>
		/// Provides string representation of the item.
		/// </summary>
		public override string ToString()
		{
			// Returns the name only, not the path.
			return this.name;
		}
	}
}
