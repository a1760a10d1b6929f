namespace Rebex.Net
{
	/// <summary>
	/// Represents an item on SFTP server (file, directory, symbolic link).
	/// </summary>
	[global::System.Serializable]
	public class SftpItem : global::Rebex.IO.FileSystemItem
	{
		/// <summary>
		/// Name of the item (no path).
		/// </summary>
		private string name;

		/// <summary>
		/// Full path of the item.
		/// </summary>
		private string path;

		/// <summary>
		/// Long listing line sent by the server (protocol versions below 4).
		/// </summary>
		private string longName;

		/// <summary>
		/// Attributes of the item.
		/// </summary>
		private global::Rebex.Net.SftpAttributes attributes;

		/// <summary>
		/// Gets the long listing line of the item. If the server did not send one, it is built from the item.
		/// </summary>
		internal string nrxxw
		{
			// With no line from the server, the text is rebuilt on every read against the current
			// clock. Two calls can therefore differ: the date column may switch between showing
			// the time and showing the year.
			get
			{
				if (this.longName != null)
				{
					return this.longName;
				}
				return this.cngos(global::System.DateTime.Now);
			}
		}

		/// <summary>
		/// Gets the file name.
		/// </summary>
		/// <value>
		/// This property contains only the name of the file/directory/symbolic link without path.
		/// </value>
		public override string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Gets the path of the file.
		/// </summary>
		/// <value>
		/// The path of the item on the SFTP server.
		/// </value>
		public override string Path
		{
			get { return path; }
		}

		/// <summary>
		/// Gets the file size.
		/// </summary>
		/// <value>The file size.</value>
		[global::System.Obsolete("Size property has been deprecated. Please use Length property instead.")]
		[global::System.ComponentModel.Browsable(false)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		public long Size
		{
			get { return this.Length; }
		}
		/// <summary>
		/// Gets the item size.
		/// </summary>
		/// <value>The item size in bytes.</value>
		public override long Length
		{
			get { return this.attributes.gsvwf; }
		}

		/// <summary>
		/// Gets the owner's user-id of the file (Unix only).
		/// </summary>
		/// <value>The owner's user-id of the file (Unix only).</value>
		[global::System.Obsolete("UserId property has been deprecated. Use OwnerId property instead.", true)]
		[global::System.ComponentModel.Browsable(false)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		public int UserId
		{
			get { return this.OwnerId; }
		}
		
		/// <summary>
		/// Gets the owner's user-id of the file (Unix only).
		/// </summary>
		/// <value>The owner's user-id of the file (Unix only).</value>
		public int OwnerId
		{
			get { return this.attributes.UserId; }
		}

		/// <summary>
		/// Gets the group's group-id of the file (Unix only).
		/// </summary>
		/// <value>The group's group-id of the file (Unix only).</value>
		public int GroupId
		{
			get { return this.attributes.GroupId; }
		}

		/// <summary>
		/// Gets the owner's name of the file (Unix only).
		/// </summary>
		/// <value>
		/// The owner's name of the file.
		/// </value>
		[global::System.Obsolete("User property has been deprecated. Use Owner property instead.", true)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.ComponentModel.Browsable(false)]
		public string User
		{
			get { return this.Owner; }
		}

		/// <summary>
		/// Gets the owner's name of the file (Unix only).
		/// </summary>
		/// <value>
		/// The owner's name of the file (Unix only).
		/// When the name is not known, the owner's user-id is returned as a string.
		/// </value>
		public string Owner
		{
			get
			{
				// Never null. An unknown user name falls back to the numeric id, so an id of 1000
				// yields "1000".
				return this.attributes.User ?? this.OwnerId.ToString();
			}
		}
		
		/// <summary>
		/// Gets the group name of the file.
		/// </summary>
		/// <value>
		/// The group name of the file.
		/// When the name is not known, the group-id is returned as a string.
		/// </value>
		public string Group
		{
			get
			{
				// Never null. An unknown group name falls back to the numeric group id as text.
				return this.attributes.Group ?? this.GroupId.ToString();
			}
		}

		/// <summary>
		/// Gets the permissions of the file (Unix only).
		/// </summary>
		/// <value>The permissions of the file (Unix only).</value>
		public global::Rebex.Net.SftpPermissions Permissions
		{
			get { return this.attributes.Permissions; }
		}

		/// <summary>
		/// Gets access time of the file.
		/// </summary>
		/// <value>The last file access time.</value>
		/// <remarks>
		/// <note type="caution">Prefer the use of <see cref="Rebex.IO.FileSystemItem.LastAccessTime"/>
		/// which has nullable type <b>Nullable&lt;DateTime></b> and therefore better recognizes invalid access times.</note>
		/// </remarks>
		[global::System.Obsolete("Accessed property has been deprecated. Please use LastAccessTime property instead.")]
		[global::System.ComponentModel.Browsable(false)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		public global::System.DateTime Accessed
		{
			get { return this.attributes.bcnxx; }
		}

		/// <summary>
		/// Gets creation time of the file.
		/// </summary>
		/// <value>The file creation time.</value>
		/// <remarks>
		/// <note type="caution">Prefer the use of <see cref="Rebex.IO.FileSystemItem.CreationTime"/>
		/// which has nullable type <b>Nullable&lt;DateTime></b> and therefore better recognizes invalid creation times.</note></remarks>
		[global::System.Obsolete("Created property has been deprecated. Please use CreationTime property instead.")]
		[global::System.ComponentModel.Browsable(false)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		public global::System.DateTime Created
		{
			get { return this.attributes.Created; }
		}

		/// <summary>
		/// Gets last write time of the file.
		/// </summary>
		/// <value>The last file write time.</value>
		/// <remarks>
		/// <note type="caution">Prefer the use of <see cref="Rebex.IO.FileSystemItem.LastWriteTime"/>
		/// which has nullable type <b>Nullable&lt;DateTime></b> and therefore better recognizes invalid write times.</note></remarks>
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.ComponentModel.Browsable(false)]
		public global::System.DateTime Modified
		{
			get { return this.attributes.Modified; }
		}

		/// <summary>Gets the Last Modified date.</summary>
		/// <seealso cref="Rebex.IO.FileSystemItem.GetLastWriteTime"/>
		protected override global::System.Nullable<global::System.DateTime> GetLastWriteTime()
		{
			// Returns null when ecvjq is false, so LastWriteTime can tell a missing time from a
			// real one. Modified returns the stored value either way.
			if (!this.attributes.ecvjq)
			{
				return null;
			}
			return new global::System.Nullable<System.DateTime>(this.attributes.Modified);
		}

		/// <summary>Gets the Last Access date.</summary>
		/// <seealso cref="Rebex.IO.FileSystemItem.GetLastAccessTime"/>
		protected override global::System.Nullable<global::System.DateTime> GetLastAccessTime()
		{
			// Same pattern as GetLastWriteTime, gated by ywiwp instead of ecvjq.
			if (!this.attributes.ywiwp)
			{
				return null;
			}
			return new global::System.Nullable<System.DateTime>(this.attributes.bcnxx);
		}

		/// <summary>Gets the creation date.</summary>
		/// <seealso cref="Rebex.IO.FileSystemItem.GetCreationTime"/>
		protected override global::System.Nullable<global::System.DateTime> GetCreationTime()
		{
			// Same pattern as GetLastWriteTime, gated by ohsrk instead of ecvjq.
			if (!this.attributes.ohsrk)
			{
				return null;
			}
			return new global::System.Nullable<System.DateTime>(this.attributes.Created);
		}

		/// <summary>
		/// Gets item type.
		/// </summary>
		/// <value>The item type.</value>
		public global::Rebex.Net.SftpItemType Type
		{
			get
			{
				// 61440 is 0xF000, so only bits 12-15 of bidny are compared. For example, 16877
				// (0x41ED) & 0xF000 = 16384, which maps to Directory. Any value not listed below,
				// including 0, gives Unknown.
				uint typeBits = this.attributes.bidny & 61440u;
				switch (typeBits)
				{
					case 49152:
						return global::Rebex.Net.SftpItemType.Socket;
					case 4096:
						return global::Rebex.Net.SftpItemType.Fifo;
					case 8192:
						return global::Rebex.Net.SftpItemType.CharacterDevice;
					case 16384:
						return global::Rebex.Net.SftpItemType.Directory;
					case 24576:
						return global::Rebex.Net.SftpItemType.BlockDevice;
					case 32768:
						return global::Rebex.Net.SftpItemType.RegularFile;
					case 40960:
						// symlink
						return global::Rebex.Net.SftpItemType.Symlink;
					default:
						return global::Rebex.Net.SftpItemType.Unknown;
				}
			}
		}

		/// <summary>
		/// Adjusts the attributes of this item for the specified kind of server.
		/// </summary>
		/// <param name="serverKind">Kind of the server.</param>
		/// <param name="force">If set to true, the attributes are adjusted regardless of the server kind.</param>
		internal void uktcc(draralor.aursy serverKind, bool force)
		{
			// gxxjm runs for any of these four kinds, or for every kind when force is set.
			if (force ||
				serverKind == draralor.aursy.ejqkq ||
				serverKind == draralor.aursy.zkzhf ||
				serverKind == draralor.aursy.imlhe ||
				serverKind == draralor.aursy.mzrdq)
			{
				this.attributes.gxxjm();
			}
			// vpale runs only for these two kinds, and always after gxxjm. Setting force alone
			// never triggers it.
			switch (serverKind)
			{
				case draralor.aursy.ejqkq:
				case draralor.aursy.zkzhf:
					this.attributes.vpale();
					break;
			}
		}

		/// <summary>
		/// Sets the path of the item by combining the base path with the item name.
		/// </summary>
		/// <param name="basePath">Base path of the item.</param>
		/// <param name="serverType">Type of the server.</param>
		/// <param name="serverKind">Kind of the server.</param>
		internal void qngdz(string basePath, SftpServerType serverType, draralor.aursy serverKind)
		{
			// With no base path, the item's path is just its name. This early return also keeps
			// the last-character check below from indexing an empty string.
			if (string.IsNullOrEmpty(basePath))
			{
				this.path = this.name;
				return;
			}

			// The separator defaults to '/'. Windows servers reuse whichever delimiter last
			// appears in basePath.
			char slash = '/';
			if (serverType == SftpServerType.Windows)
			{
				int lastDelim = draralor.licmh.uuzpf(basePath, draralor.vcxwq.pkwfg);
				if (lastDelim >= 0)
					slash = basePath[lastDelim];
			}

			// For this kind the name may arrive with a path prefix. When a delimiter is found,
			// only the last segment is kept and basePath becomes the whole path unchanged.
			if (serverKind == draralor.aursy.wvnli)
			{
				// extract the name from the path passed by the server
				int lastDelim;
				if (serverType == SftpServerType.Windows)
					lastDelim = draralor.licmh.uuzpf(this.name, draralor.vcxwq.pkwfg);
				else
					lastDelim = this.name.LastIndexOf('/');
				if (lastDelim >= 0)
				{
					this.name = this.name.Substring(lastDelim + 1);
					this.path = basePath;
					return;
				}
			}

			// Avoids a doubled separator. "/home/u" + "a.txt" gives "/home/u/a.txt", and "/" +
			// "a.txt" gives "/a.txt".
			if (basePath[basePath.Length - 1] == slash)
				this.path = basePath + this.name;
			else
				this.path = basePath + slash + this.name;
		}

		/// <summary>
		/// Sets the path of the item and extracts the item name from it.
		/// </summary>
		/// <param name="path">Path of the item.</param>
		/// <param name="serverType">Type of the server.</param>
		internal void etirl(string path, global::Rebex.Net.SftpServerType serverType)
		{
			// The stored path is the argument as given; only the name is derived from it. path
			// must not be null.
			this.path = path;
			// Paths of zero or one character are their own name: "/" yields "/".
			if (path.Length <= 1)
			{
				this.name = path;
				return;
			}
			char firstChar = path[0];

			for (; ; )
			{
				// Trim trailing separators
				if (serverType == global::Rebex.Net.SftpServerType.Windows)
				{
					path = path.TrimEnd(draralor.vcxwq.pkwfg);
				}
				else
				{
					path = path.TrimEnd('/');
				}
				// Nothing but separators, or a single character, remains. The first character of
				// the original path is used, so "//" yields "/".
				if (path.Length <= 1)
				{
					this.name = firstChar.ToString();
					return;
				}


				// Get the last part
				int nameIndex;
				if (serverType == global::Rebex.Net.SftpServerType.Windows)
				{
					nameIndex = draralor.licmh.uuzpf(path, draralor.vcxwq.pkwfg);
				}
				else
				{
					nameIndex = path.LastIndexOf('/');
				}

				if (nameIndex < 0)
				{
					this.name = path;
					return;
				}

				// A trailing "." segment is dropped and the parent is tried. "/home/user/./"
				// yields "user", and "/." yields "/".
				this.name = path.Substring(nameIndex + 1);


				// Skip currentDirectory
				if (this.name.Equals(".", global::System.StringComparison.Ordinal))
				{
					// Try again with the parent part
					path = path.Substring(0, nameIndex);
					continue;
				}

				break;
			}
		}

		/// <summary>
		/// Updates the item path and name.
		/// </summary>
		internal void dceps(string path, string name)
		{
			this.path = path;
			this.name = name;
		}





		/// <summary>
		/// Gets a value indicating whether item is a directory.
		/// </summary>
		/// <value>
		/// 	<b>true</b> if item is directory, <b>false</b> if not.
		/// </value>
		public override bool IsDirectory
		{
			get { return (this.attributes.bidny & 61440u) == 16384u; }
		}

		/// <summary>
		/// Gets a value indicating whether item is file.
		/// </summary>
		/// <returns>
		/// 	<b>true</b> if item is file, <b>false</b> if not.
		/// </returns>
		public override bool IsFile
		{
			get { return (this.attributes.bidny & 61440u) == 32768u; }
		}

		/// <summary>Returns <b>true</b> if the item is a symbolic link.</summary>
		/// <value><b>true</b> if item is a symbolic link; otherwise, <b>false</b>.</value>
		[global::System.Obsolete("IsSymlink property has been deprecated. Please use IsLink property instead.")]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.ComponentModel.Browsable(false)]
		public bool IsSymlink
		{
			get
			{
				return this.IsLink;
			}
		}

		/// <summary>
		/// Gets a value indicating whether item is symbolic link.
		/// </summary>
		/// <returns>
		/// 	<b>true</b> if item is symbolic link, <b>false</b> if not.
		/// </returns>
		public override bool IsLink
		{
			get { return (this.attributes.bidny & 61440u) == 40960u; }
		}

		/// <summary>
		/// Reads a UTF-8 string whose length is given in characters instead of bytes (WS_FTP SFTPv3 workaround).
		/// </summary>
		/// <param name="parser">The parser provided with the source data.</param>
		/// <returns>The decoded string.</returns>
		private static string ReadWsFtpString(draralor.mhwqh parser)
		{
			// The length prefix counts characters, not bytes. pos and remaining are local copies
			// used only to measure how many bytes those characters take.
			uint length = parser.zoxhg();
			byte[] data = parser.wxcka();
			int pos = parser.lbwgm;
			int remaining = parser.vvvpx;

			// Lengths above 65535 characters are rejected.
			if (length > ushort.MaxValue)
			{
				throw new global::System.InvalidOperationException("Data too long.");
			}

			// Every character needs at least one byte, so fewer remaining bytes than characters
			// can never succeed.
			if (remaining < length)
			{
				throw new global::System.InvalidOperationException("Not enough data.");
			}

			// Each lead byte sets the byte count of its character: 1 below 0x7f, 2 for 0xc2-0xdf,
			// 3 for 0xe0-0xef, and 4 for 0xf0-0xf4. Continuation bytes are skipped without
			// inspection.
			for (int i = 0; i < length; i++)
			{
				int charLength = 0;
				byte leadByte = data[pos];
				if (leadByte < 0x7f)
				{
					charLength = 1;
				}
				else if (leadByte >= 0xc2 && leadByte <= 0xdf)
				{
					charLength = 2;
				}
				else if (leadByte >= 0xe0 && leadByte <= 0xef)
				{
					charLength = 3;
				}
				else if (leadByte >= 0xf0 && leadByte <= 0xf4)
				{
					charLength = 4;
				}

				// A lead byte outside those ranges, or a character cut off by the end of the data,
				// aborts the read.
				if (charLength == 0 || remaining < charLength)
				{
					throw new global::System.InvalidOperationException("Unable to apply workaround for WS_FTP SFTPv3 bug.");
				}

				pos += charLength;
				remaining -= charLength;
			}

			// toCopy is the measured byte span. For example, length 3 with characters of 1, 2 and
			// 3 bytes copies 6 bytes.
			int toCopy = pos - parser.lbwgm;
			byte[] bytes = parser.fuify(toCopy);
			return global::System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SftpItem"/> class.
		/// </summary>
		/// <param name="parser">The parser provided with the source data stream.</param>
		/// <param name="version">The protocol version number.</param>
		/// <param name="workaroundWsFtp">If set to <c>true</c>, the long name is read using the WS_FTP SFTPv3 workaround.</param>
		internal SftpItem(draralor.mhwqh parser, int version, bool workaroundWsFtp)
		{
			// Fields are read in wire order: name, then the long name only below version 4, then
			// attributes. Path starts equal to the name until SetPath or ParsePath adjusts it.
			this.path = this.name = parser.hgkim();
			if (version < 4)
			{
				if (!workaroundWsFtp)
				{
					this.longName = parser.hgkim();
				}
				else
				{
					this.longName = SftpItem.ReadWsFtpString(parser);
				}
			}
			this.attributes = new global::Rebex.Net.SftpAttributes(parser, version);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SftpItem"/> class.
		/// </summary>
		/// <param name="path">Path on remote server.</param>
		/// <param name="filename">File/Directory/Symlink name.</param>
		/// <param name="attrs">SftpAttributes of the remote item.</param>
		internal SftpItem(string path, string filename, global::Rebex.Net.SftpAttributes attrs)
		{
			this.path = path;
			this.name = filename;
			this.attributes = attrs;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SftpItem"/> class.
		/// </summary>
		/// <param name="filename">Name of the file, directory or symbolic link (without path).</param>
		/// <param name="size">Item length in bytes.</param>
		/// <param name="type">Item type.</param>
		/// <param name="accessed">Last access time.</param>
		/// <param name="modified">Last modified time.</param>
		public SftpItem(string filename, long size, global::Rebex.Net.SftpItemType type, global::System.Nullable<global::System.DateTime> accessed, global::System.Nullable<global::System.DateTime> modified)
			: this(filename, size, type, accessed, modified, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SftpItem"/> class.
		/// </summary>
		/// <param name="filename">Name of the file, directory or symbolic link (without path).</param>
		/// <param name="size">Item size in bytes.</param>
		/// <param name="type">Item type.</param>
		/// <param name="accessed">Last access time.</param>
		/// <param name="modified">Last modified time.</param>
		/// <param name="created">Creation time.</param>
		public SftpItem(string filename, long size, global::Rebex.Net.SftpItemType type, global::System.Nullable<global::System.DateTime> accessed, global::System.Nullable<global::System.DateTime> modified, global::System.Nullable<global::System.DateTime> created)
			: this(filename, filename, size, type, accessed, modified, created)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SftpItem"/> class.
		/// </summary>
		/// <param name="path">Path of the item (including its name).</param>
		/// <param name="filename">Name of the file, directory, or symbolic link.</param>
		/// <param name="size">Item size in bytes.</param>
		/// <param name="type">Item type.</param>
		/// <param name="accessed">Last access time.</param>
		/// <param name="modified">Last modified time.</param>
		/// <param name="created">Creation time.</param>
		public SftpItem(string path, string filename, long size, global::Rebex.Net.SftpItemType type, global::System.Nullable<global::System.DateTime> accessed, global::System.Nullable<global::System.DateTime> modified, global::System.Nullable<global::System.DateTime> created)
		{
			// Path and name must be non-empty, size non-negative, and type a defined SftpItemType
			// value.
			if (path == null) throw new global::System.ArgumentNullException("path");
			if (path.Length <= 0) throw new global::System.ArgumentException("Path cannot be empty.", "path");
			if (filename == null) throw new global::System.ArgumentNullException("filename");
			if (filename.Length <= 0) throw new global::System.ArgumentException("String cannot have zero length.", "filename");
			if (size < 0) throw draralor.zjdis.cpbwk("size", size, "Argument is out of range of valid values.");
			if (!global::System.Enum.IsDefined(typeof(global::Rebex.Net.SftpItemType), type)) throw draralor.zjdis.cpbwk("type", type, "Argument is out of range of valid values.");

			if (accessed != null)
			{
				// Times are converted to UTC before the year check. The accepted range is 1970
				// through 2099 inclusive, judged by the UTC year.
				accessed = accessed.Value.ToUniversalTime();
				if (accessed.Value.Year < 1970 || accessed.Value.Year > 2099) throw draralor.zjdis.cpbwk("accessed", accessed, "Index is out of the bounds of an array.");
			}
			if (modified != null)
			{
				modified = modified.Value.ToUniversalTime();
				if (modified.Value.Year < 1970 || modified.Value.Year > 2099) throw draralor.zjdis.cpbwk("modified", modified, "Index is out of the bounds of an array.");
			}
			if (created != null)
			{
				created = created.Value.ToUniversalTime();
				if (created.Value.Year < 1970 || created.Value.Year > 2099) throw draralor.zjdis.cpbwk("created", created, "Index is out of the bounds of an array.");
			}

			this.path = path;
			this.name = filename;
			// 511 is octal 777, so all nine permission bits are set. The type's numeric value is
			// OR-ed in as is, so Type reads it back only if it lies within the 61440 mask.
			uint permissions = 511u | (uint)type;
			this.attributes = new global::Rebex.Net.SftpAttributes(size, permissions, accessed, modified, created);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current file.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current file.
		/// </returns>
		public override string ToString()
		{
			return this.name;
		}

		/// <summary>
		/// Returns a string that represents the current item in long format (similar to UNIX 'LIST' output).
		/// </summary>
		/// <param name="now">The current date/time.</param>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current file.
		/// </returns>
		internal string cngos(global::System.DateTime now)
		{
			// A server-sent long line is returned verbatim and the now argument is ignored.
			if (longName != null) return longName;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// The link count is fixed at 2 for directories and 1 otherwise. CharacterDevice,
			// Socket and Unknown all fall to the default prefix.
			switch (this.Type)
			{
				case SftpItemType.Directory:
					sb.Append("drwx------   2 ");
					break;

				case SftpItemType.Symlink:
					sb.Append("lrwx------   1 ");
					break;

				case SftpItemType.RegularFile:
					sb.Append("-rw-------   1 ");
					break;

				case SftpItemType.BlockDevice:
					sb.Append("b---------   1 ");
					break;

				case SftpItemType.Fifo:
					sb.Append("p---------   1 ");
					break;

				default:
					sb.Append("----------   1 ");
					break;
			}

			// Owner and group are padded to 8 characters to keep columns aligned. Longer names
			// widen the line rather than being cut.
			if (this.Owner != null)
				sb.Append(this.Owner.PadRight(8));
			else
				sb.Append("no-user ");
			sb.Append(' ');
			if (this.Group != null)
				sb.Append(this.Group.PadRight(8));
			else
				sb.Append("no-group");
			sb.Append(' ');
			// The size is right-aligned in 9 characters using invariant digits. Larger values
			// widen the column.
			sb.Append(this.Length.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(9));
			sb.Append(' ');

			System.DateTime dt = this.attributes.Modified;
			if (now.Year != dt.Year || dt > now.AddDays(1))
			{
				// year not matching or modified time in future, so do not show time (1 day tolerance to prevent TZ problems)
				draralor.pywhz.spwya(sb, "{0:MMM dd  yyyy} ", dt);
			}
			else
			{
				// year matches and modified time is not in future, so show time
				draralor.pywhz.spwya(sb, "{0:MMM dd HH:mm} ", dt);
			}
			sb.Append(this.name);

			return sb.ToString();
		}


	}
}
