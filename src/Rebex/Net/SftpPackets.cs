/*
 * Builds SFTP request packets for file, directory, link, attribute and extended operations, and
 * parses several reply packets from raw byte ranges. Each request class stores its arguments at
 * construction, and its nqvsx writes the packet type, then the request id, then the operation's
 * own fields in a fixed order that the receiver reads by position. Each reply class parses in its
 * constructor with an mhwqh reader. It first checks the type byte and throws
 * InvalidOperationException on a mismatch. Extended requests deriving from dltcm also name their
 * expected reply class and build that reply from the received bytes.
 */
using System;
using draralor;
using System.Text;

namespace Rebex.Net
{
	#region SftpRequest

	/// <summary>
	/// Holds an SSH_FXP_DATA packet: either a parsed reply carrying the received bytes, or a
	/// length-only instance built from a request id and a count.
	/// </summary>
	internal class ursnb : SftpPacket
	{
		#region Construction

		/// <summary>
		/// No payload is stored here, so jtvpd stays null while wzzaa reports the given length.
		/// </summary>
		public ursnb(uint requestId, int length)
		{
			m_requestId = requestId;
			m_data = length;
		}

		/// <summary>
		/// Parses the packet from buffer starting at offset for count bytes; a type byte other than
		/// SSH_FXP_DATA throws before any field is set.
		/// </summary>
		public ursnb(byte[] buffer, int offset, int count, Encoding encoding)
		{
			mhwqh r = new mhwqh(buffer, offset, count, encoding);
			byte pt = r.nrumc();

			if (pt != SSH_FXP_DATA)
				throw new InvalidOperationException("Invalid message.");

			m_requestId = r.zoxhg();
			// The payload follows the request id; wzzaa is then taken from its length, so the two
			// always agree for parsed packets.
			m_buffer = r.qgiif();
			m_data = m_buffer.Length;
		}

		#endregion

		#region Options

		public uint RequestId
		{
			get { return m_requestId; }
		}

		public byte[] jtvpd
		{
			get { return m_buffer; }
		}

		public int wzzaa
		{
			get { return m_data; }
		}

		#endregion

		#region Members

		private uint m_requestId;
		private byte[] m_buffer;
		private int m_data;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			// The last argument pluralizes the unit: 1 gives "1 byte", while 0 or 5 give "0 bytes"
			// or "5 bytes".
			return licmh.cubxy("SSH_FXP_DATA ({0}, {1} byte{2})", m_requestId, m_data, (m_data == 1 ? "" : "s"));
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_OPENDIR packet.
	/// </summary>
	internal class aoxcw : SftpPacket
	{
		#region Construction

		public aoxcw(uint requestId, string path)
		{
			m_requestId = requestId;
			m_path = path;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			// The order is type byte, request id, then the directory path.
			eeufy(w, SSH_FXP_OPENDIR);
			surhb(w, m_requestId);
			eqhyn(w, m_path);
		}

		#endregion

		#region Members

		private uint m_requestId;
		private string m_path;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_OPENDIR ({0}, '{1}')", m_requestId, m_path);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_REMOVE packet.
	/// </summary>
	internal class oqzjd : SftpPacket
	{
		#region Construction

		public oqzjd(uint requestId, string path)
		{
			m_requestId = requestId;
			m_path = path;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			// Same layout as OPENDIR, differing only in the type byte.
			eeufy(w, SSH_FXP_REMOVE);
			surhb(w, m_requestId);
			eqhyn(w, m_path);
		}

		#endregion

		#region Members

		private uint m_requestId;
		private string m_path;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_REMOVE ({0}, '{1}')", m_requestId, m_path);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_RENAME packet.
	/// </summary>
	internal class pnemo : SftpPacket
	{
		#region Construction

		public pnemo(uint requestId, string oldPath, string newPath)
		{
			m_requestId = requestId;
			m_oldPath = oldPath;
			m_newPath = newPath;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			// The old path is written before the new path; swapping these two calls would ask for
			// the rename in the opposite direction.
			eeufy(w, SSH_FXP_RENAME);
			surhb(w, m_requestId);
			eqhyn(w, m_oldPath);
			eqhyn(w, m_newPath);
		}

		#endregion

		#region Members

		private uint m_requestId;
		private string m_oldPath;
		private string m_newPath;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_RENAME ({0}, '{1}', '{2}')", m_requestId, m_oldPath, m_newPath);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the "posix-rename" SSH_FXP_EXTENDED packet.
	/// </summary>
	internal class pagzf : SftpPacket
	{
		#region Construction

		public pagzf(uint requestId, string oldPath, string newPath)
		{
			m_requestId = requestId;
			m_oldPath = oldPath;
			m_newPath = newPath;
		}

		#endregion

		#region Options

		/// <summary>
		/// The extension name is written as the first field after the request id and before both
		/// paths, so the receiver can tell which extended operation the remaining fields belong to.
		/// </summary>
		public const string kRenamePosixExtension = "posix-rename@openssh.com";

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_EXTENDED);
			surhb(w, m_requestId);
			eqhyn(w, kRenamePosixExtension);
			eqhyn(w, m_oldPath);
			eqhyn(w, m_newPath);
		}

		#endregion

		#region Members

		private uint m_requestId;
		private string m_oldPath;
		private string m_newPath;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_EXTENDED ({0}, '{1}', '{2}', '{3}')", m_requestId, kRenamePosixExtension, m_oldPath, m_newPath);
		}

		#endregion
	}

	/// <summary>
	/// Base for extended requests whose replies have their own layout: twcav names the reply class
	/// and redva parses the reply bytes for this kind of request.
	/// </summary>
	internal abstract class dltcm : SftpPacket
	{
		#region Options

		public abstract Type twcav { get; }

		public abstract ojmox redva(byte[] buffer, int offset, int count, Encoding encoding);

		#endregion
	}

	/// <summary>
	/// Extended request asking for hashes over a file range, with the file addressed either by name
	/// or by open handle; its reply is parsed as dgpel.
	/// </summary>
	internal class rmtyj : dltcm
	{
		#region Construction

		public rmtyj(uint requestId, tuqaz fh, string hashAlgList, long offset, long length, int blockSize)
		{
			m_requestId = requestId;
			m_fileHandle = fh;
			m_hashAlgList = hashAlgList;
			m_offset = offset;
			m_length = length;
			// The int block size is cast to uint without a check, so a value such as -1 is sent as
			// 4294967295.
			m_blockSize = (uint)blockSize;
		}

		#endregion

		#region Options

		private const string kCheckFileNameExtension = "check-file-name";
		private const string kCheckFileHandleExtension = "check-file-handle";

		/// <summary>
		/// The extension name depends on whether the tuqaz holds a handle. nqvsx uses the same test
		/// to choose the field it writes, so the name and the kind of field always match.
		/// </summary>
		private string CheckFileExtension
		{
			get { return !m_fileHandle.HasHandle ? kCheckFileNameExtension : kCheckFileHandleExtension; }
		}

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_EXTENDED);
			surhb(w, m_requestId);
			eqhyn(w, CheckFileExtension);
			// extension-specific fields
			if (!m_fileHandle.HasHandle)
			{
				// When there is no handle, the file name string carried by the tuqaz is sent
				// instead.
				eqhyn(w, m_fileHandle.ybjsw);
			}
			else
			{
				// When a handle is present, its raw bytes are written in place of a name.
				vpbhw(w, m_fileHandle.Handle.ojadf, false);
			}
			// After the target come the algorithm list, the 64-bit offset and length, and finally
			// the 32-bit block size.
			eqhyn(w, m_hashAlgList);
			WriteInt64(w, m_offset);
			WriteInt64(w, m_length);
			surhb(w, m_blockSize);
		}

		#endregion

		#region Members

		private uint m_requestId;
		private tuqaz m_fileHandle;
		private string m_hashAlgList;
		private long m_offset;
		private long m_length;
		private uint m_blockSize;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_EXTENDED ({0}, '{1}', '{2}', '{3}', '{4}', '{5}', '{6}')", m_requestId, CheckFileExtension, m_fileHandle, m_hashAlgList, m_offset, m_length, m_blockSize);
		}

		#endregion

		#region Overrides

		public override Type twcav
		{
			// Reports the reply class that redva produces for this request.
			get { return typeof(dgpel); }
		}

		public override SftpPacket redva(byte[] buffer, int offset, int count, Encoding encoding)
		{
			// Parses the reply from the same byte range that was received for this request.
			return new dgpel(buffer, offset, count, encoding);
		}

		#endregion
	}

	/// <summary>
	/// Parses an SSH_FXP_EXTENDED_REPLY as a type byte, a request id and a string, with the
	/// remaining bytes kept as an opaque payload.
	/// </summary>
	internal class dgpel : SftpPacket
	{
		#region Construction

		public dgpel(byte[] buffer, int offset, int count, Encoding encoding)
		{
			mhwqh r = new mhwqh(buffer, offset, count, encoding);
			byte pt = r.nrumc();
			if (pt != SSH_FXP_EXTENDED_REPLY)
				throw new InvalidOperationException("Invalid message.");

			this.RequestId = r.zoxhg();
			this.haqhx = r.hgkim();
			// Everything the reader still holds after the string becomes fzqds, so its size
			// depends on the count given to the constructor.
			this.fzqds = r.fuify(r.vvvpx);
		}

		#endregion

		#region Options

		public uint RequestId { get; private set; }
		public string haqhx { get; private set; }
		public byte[] fzqds { get; private set; }

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_EXTENDED_REPLY ({0}, '{1}')", RequestId, haqhx);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_MKDIR packet.
	/// </summary>
	internal class onxrq : SftpPacket
	{
		#region Construction

		public onxrq(uint requestId, string path, clzoe version)
		{
			m_protocolLevel = version;

			m_requestId = requestId;
			m_path = path;

			// The attribute block starts empty, so MKDIR sends only what an empty SftpAttributes
			// writes at this protocol level.
			m_attributes = new SftpAttributes();
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_MKDIR);
			surhb(w, m_requestId);
			eqhyn(w, m_path);
			// Attribute encoding depends on the protocol level, which is why the level is kept
			// from construction.
			m_attributes.Write(w, m_protocolLevel);
		}

		#endregion

		#region Members

		// SFTP protocol level
		private clzoe m_protocolLevel;

		private uint m_requestId;
		private string m_path;
		private SftpAttributes m_attributes;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_MKDIR ({0}, '{1}')", m_requestId, m_path);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_RMDIR packet.
	/// </summary>
	internal class sldeb : SftpPacket
	{
		#region Construction

		public sldeb(uint requestId, string path)
		{
			m_requestId = requestId;
			m_path = path;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_RMDIR);
			surhb(w, m_requestId);
			eqhyn(w, m_path);
		}

		#endregion

		#region Members

		private uint m_requestId;
		private string m_path;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_RMDIR ({0}, '{1}')", m_requestId, m_path);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_STAT packet.
	/// </summary>
	internal class nmyah : SftpPacket
	{
		#region Construction

		/// <summary>
		/// followLinks selects STAT or LSTAT, and version is the protocol level that decides
		/// whether flags are sent.
		/// </summary>
		public nmyah(uint requestId, string path, bool followLinks, aaudo flags, int version)
		{
			m_protocolLevel = version;
			m_requestId = requestId;
			m_path = path;
			m_followLinks = followLinks;
			m_flags = flags;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			if (m_followLinks)
				eeufy(w, SSH_FXP_STAT);
			else
				eeufy(w, SSH_FXP_LSTAT);
			surhb(w, m_requestId);
			eqhyn(w, m_path);

			// Flags are appended only at level 4 or higher; at level 3 the packet ends after the
			// path and the flags argument has no effect.
			if (m_protocolLevel >= 4)
			{
				// The aaudo value is cast directly to its numeric form for the wire.
				surhb(w, (uint)m_flags);
			}
		}

		#endregion

		#region Members

		private int m_protocolLevel;
		private bool m_followLinks;
		private uint m_requestId;
		private string m_path;
		private aaudo m_flags;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			// Mirrors the STAT or LSTAT choice made in nqvsx; flags are not shown.
			if (m_followLinks)
				return licmh.cubxy(@"SSH_FXP_STAT ({0}, '{1}')", m_requestId, m_path);
			else
				return licmh.cubxy(@"SSH_FXP_LSTAT ({0}, '{1}')", m_requestId, m_path);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_FSTAT packet.
	/// </summary>
	internal class tkthx : SftpPacket
	{
		#region Construction

		/// <summary>
		/// Same flags rule as nmyah, but the file is addressed by an open handle instead of a path.
		/// </summary>
		public tkthx(uint requestId, byte[] handle, aaudo flags, int version)
		{
			m_protocolLevel = version;
			m_requestId = requestId;
			m_handle = handle;
			m_flags = flags;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_FSTAT);
			surhb(w, m_requestId);
			vpbhw(w, m_handle, false);

			// For example, version 4 or 5 adds the flags word and version 3 omits it.
			if (m_protocolLevel >= 4)
			{
				surhb(w, (uint)m_flags);
			}
		}

		#endregion

		#region Members

		private int m_protocolLevel;
		private uint m_requestId;
		private byte[] m_handle;
		private aaudo m_flags;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			// The handle is printed as hex because it is opaque bytes.
			return licmh.cubxy(@"SSH_FXP_FSTAT ({0}, 0x{1})", m_requestId, ToHexString(m_handle));
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_READDIR packet.
	/// </summary>
	internal class pvuqe : SftpPacket
	{
		#region Construction

		public pvuqe(uint requestId, byte[] handle)
		{
			m_requestId = requestId;
			m_handle = handle;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_READDIR);
			surhb(w, m_requestId);
			// Only the handle follows the request id.
			vpbhw(w, m_handle, false);
		}

		#endregion

		#region Members

		private uint m_requestId;
		private byte[] m_handle;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_READDIR ({0}, 0x{1})", m_requestId, ToHexString(m_handle));
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_READLINK packet.
	/// </summary>
	internal class ixzba : SftpPacket
	{
		#region Construction

		public ixzba(uint requestId, string path)
		{
			m_requestId = requestId;
			m_path = path;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_READLINK);
			surhb(w, m_requestId);
			// The path is the link whose target is requested.
			eqhyn(w, m_path);
		}

		#endregion

		#region Members

		private uint m_requestId;
		private string m_path;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_READLINK ({0}, '{1}')", m_requestId, m_path);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_REALPATH packet.
	/// </summary>
	internal class bdoin : SftpPacket
	{
		#region Construction

		public bdoin(uint requestId, string path)
		{
			m_requestId = requestId;
			m_path = path;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_REALPATH);
			surhb(w, m_requestId);
			// The path is sent as given; the reply carries the resolved form.
			eqhyn(w, m_path);
		}

		#endregion

		#region Members

		private uint m_requestId;
		private string m_path;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_REALPATH ({0}, '{1}')", m_requestId, m_path);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_SYMLINK packet.
	/// </summary>
	internal class shoaz : SftpPacket
	{
		#region Construction

		/// <summary>
		/// When reverseSymlinkArgs is true, the two paths are swapped before storing. nqvsx and
		/// ToString both see the swapped order, so linkPath is then written second.
		/// </summary>
		public shoaz(uint requestId, string linkPath, string targetPath, bool reverseSymlinkArgs)
		{
			m_requestId = requestId;
			if (reverseSymlinkArgs)
			{
				m_linkpath = targetPath;
				m_targetpath = linkPath;
			}
			else
			{
				m_linkpath = linkPath;
				m_targetpath = targetPath;
			}
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_SYMLINK);
			surhb(w, m_requestId);
			eqhyn(w, m_linkpath);
			eqhyn(w, m_targetpath);
		}

		#endregion

		#region Members

		private uint m_requestId;
		private string m_linkpath;
		private string m_targetpath;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_SYMLINK ({0}, '{1}', '{2}')", m_requestId, m_linkpath, m_targetpath);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_SETSTAT packet.
	/// </summary>
	internal class entrp : SftpPacket
	{
		#region Construction

		public entrp(uint requestId, string path, SftpAttributes attributes, clzoe version)
		{
			m_protocolLevel = version;

			m_requestId = requestId;
			m_path = path;
			m_attributes = attributes;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_SETSTAT);
			surhb(w, m_requestId);
			eqhyn(w, m_path);
			// Attributes come from the caller and are written after the path using the stored
			// protocol level.
			m_attributes.Write(w, m_protocolLevel);
		}

		#endregion

		#region Members

		// SFTP protocol level
		private clzoe m_protocolLevel;

		private uint m_requestId;
		private string m_path;
		private SftpAttributes m_attributes;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_SETSTAT ({0}, '{1}')", m_requestId, m_path);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_FSETSTAT packet.
	/// </summary>
	internal class snigv : SftpPacket
	{
		#region Construction

		public snigv(uint requestId, byte[] handle, SftpAttributes attributes, clzoe version)
		{
			m_protocolLevel = version;

			m_requestId = requestId;
			m_handle = handle;
			m_attributes = attributes;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_FSETSTAT);
			surhb(w, m_requestId);
			vpbhw(w, m_handle, false);
			// Same as SETSTAT, but the target is an open handle.
			m_attributes.Write(w, m_protocolLevel);
		}

		#endregion

		#region Members

		// SFTP protocol level
		private clzoe m_protocolLevel;

		private uint m_requestId;
		private byte[] m_handle;
		private SftpAttributes m_attributes;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_FSETSTAT ({0}, 0x{1})", m_requestId, ToHexString(m_handle));
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_OPEN packet.
	/// </summary>
	internal class uldet : SftpPacket
	{
		#region Construction

		/// <summary>
		/// The open flags are converted to uint once here, and the attribute block starts empty.
		/// </summary>
		public uldet(uint requestId, string filename, stgmo pflags, clzoe version)
		{
			m_protocolLevel = version;

			m_requestId = requestId;
			m_filename = filename;
			m_pflags = (uint)pflags;
			m_attributes = new SftpAttributes();
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_OPEN);
			surhb(w, m_requestId);
			eqhyn(w, m_filename);

			// The open flags sit between the file name and the attribute block.
			surhb(w, m_pflags);
			m_attributes.Write(w, m_protocolLevel);
		}

		#endregion

		#region Members

		// SFTP protocol level
		private clzoe m_protocolLevel;

		private uint m_requestId;
		private string m_filename;
		private uint m_pflags;
		private SftpAttributes m_attributes;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_OPEN ({0}, '{1}', {2})", m_requestId, m_filename, m_pflags);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_READ packet.
	/// </summary>
	internal class qnxag : SftpPacket
	{
		#region Construction

		public qnxag(uint requestId, byte[] handle, long offset, int len)
		{
			m_requestId = requestId;
			m_handle = handle;
			m_offset = offset;
			// len is cast to uint without a check, so a negative value is sent as a large count.
			m_len = (uint)len;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_READ);
			surhb(w, m_requestId);
			vpbhw(w, m_handle, false);
			// The offset is written as 64 bits and the length as 32 bits.
			WriteInt64(w, m_offset);
			surhb(w, m_len);
		}

		#endregion

		#region Members

		private uint m_requestId;
		private byte[] m_handle;
		private long m_offset;
		private uint m_len;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_READ ({0}, 0x{1}, {2}, {3})", m_requestId, ToHexString(m_handle), m_offset, m_len);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_WRITE packet.
	/// </summary>
	internal class qwktf : SftpPacket
	{
		#region Construction

		/// <summary>
		/// The caller's buffer is stored by reference, so its bytes in the given range must stay
		/// unchanged until nqvsx writes them.
		/// </summary>
		public qwktf(uint requestId, byte[] handle, long offset, byte[] buffer, int bufferOffset, int bufferCount)
		{
			m_requestId = requestId;
			m_handle = handle;
			m_offset = offset;
			m_buffer = buffer;
			m_bufferOffset = bufferOffset;
			m_bufferCount = bufferCount;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_WRITE);
			surhb(w, m_requestId);
			vpbhw(w, m_handle, false);
			WriteInt64(w, m_offset);
			// Only bufferCount bytes starting at bufferOffset are written, and ToString reports
			// the same count.
			zihbc(w, m_buffer, m_bufferOffset, m_bufferCount, false);
		}

		#endregion

		#region Members

		private uint m_requestId;
		private byte[] m_handle;
		private long m_offset;
		private byte[] m_buffer;
		private int m_bufferOffset;
		private int m_bufferCount;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_WRITE ({0}, 0x{1}, {2}, {3} byte{4})", m_requestId, ToHexString(m_handle), m_offset, m_bufferCount, m_bufferCount == 1 ? "" : "s");
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the SSH_FXP_CLOSE packet.
	/// </summary>
	internal class hhtrz : SftpPacket
	{
		#region Construction

		public hhtrz(uint requestId, byte[] handle)
		{
			m_requestId = requestId;
			m_handle = handle;
		}

		#endregion

		#region Options

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_CLOSE);
			surhb(w, m_requestId);
			// Only the handle follows the request id.
			vpbhw(w, m_handle, false);
		}

		#endregion

		#region Members

		private uint m_requestId;
		private byte[] m_handle;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_CLOSE ({0}, 0x{1})", m_requestId, ToHexString(m_handle));
		}

		#endregion
	}

	#endregion

	#region SftpResponse

	/// <summary>
	/// Packet that implements the SSH_FXP_ATTRS packet.
	/// </summary>
	internal class nejkh : SftpPacket
	{
		#region Construction

		/// <summary>
		/// version is passed to the SftpAttributes parser so that the attribute layout it reads
		/// matches the protocol level.
		/// </summary>
		public nejkh(byte[] buffer, int offset, int count, Encoding encoding, int version)
		{
			mhwqh r = new mhwqh(buffer, offset, count, encoding);
			byte pt = r.nrumc();

			if (pt != SSH_FXP_ATTRS)
				throw new InvalidOperationException("Invalid message.");

			m_requestId = r.zoxhg();
			m_attributes = new SftpAttributes(r, version);
		}

		#endregion

		#region Options

		public uint RequestId
		{
			get { return m_requestId; }
		}

		public SftpAttributes anros
		{
			get { return m_attributes; }
		}

		#endregion

		#region Members

		private uint m_requestId;
		private SftpAttributes m_attributes;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy("SSH_FXP_ATTRS ({0})", m_requestId);
		}

		#endregion
	}

	/// <summary>
	/// Extended request for file-system statistics of a path; its reply is parsed as
	/// SftpStatVfsReplyPacket.
	/// </summary>
	internal class vpsfh : dltcm
	{
		#region Construction

		public vpsfh(uint requestId, string path)
		{
			m_requestId = requestId;
			m_path = path;
		}

		#endregion

		#region Options

		public const string kStatVfsExtension = @"statvfs@openssh.com";

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_EXTENDED);
			surhb(w, m_requestId);
			// The extension name comes first, then the path.
			eqhyn(w, kStatVfsExtension);
			eqhyn(w, m_path);
		}

		public override SftpPacket redva(byte[] buffer, int offset, int count, Encoding encoding)
		{
			// Builds the statistics reply from the received byte range.
			return new SftpStatVfsReplyPacket(buffer, offset, count, encoding);
		}

		public override Type twcav
		{
			get { return typeof(SftpStatVfsReplyPacket); }
		}

		#endregion

		#region Members

		private uint m_requestId;
		private string m_path;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_EXTENDED ({0}, '{1}', '{2}')", m_requestId, kStatVfsExtension, m_path);
		}

		#endregion
	}

	/// <summary>
	/// Base for replies that can be turned into an SftpFileSystemInfo.
	/// </summary>
	internal abstract class hwbtt : SftpPacket
	{
		public abstract SftpFileSystemInfo nhpbl();
	}

	internal class SftpStatVfsReplyPacket : hwbtt
	{
		private const int kReadOnlyFlag = 0x1;
		private const int kMayTruncateNonAlphanumericFilenameChars = 0x2;

		#region Construction

		/// <summary>
		/// After the type check and request id, eleven values are read with svcsx in a fixed order.
		/// Reordering these reads would silently assign values to the wrong fields.
		/// </summary>
		public SftpStatVfsReplyPacket(byte[] buffer, int offset, int count, Encoding encoding)
		{
			mhwqh r = new mhwqh(buffer, offset, count, encoding);
			byte pt = r.nrumc();
			if (pt != SSH_FXP_EXTENDED_REPLY)
				throw new InvalidOperationException("Invalid message.");

			this.m_requestId = r.zoxhg();
			this.fsBsize = r.svcsx();
			this.fsFrsize = r.svcsx();
			this.fsBlocks = r.svcsx();
			this.fsBfree = r.svcsx();
			this.fsBavail = r.svcsx();
			this.fsFiles = r.svcsx();
			this.fsFfree = r.svcsx();
			this.fsFavail = r.svcsx();
			this.fsFsid = r.svcsx();
			this.fsFlag = r.svcsx();
			this.fsNamemax = r.svcsx();
		}

		#endregion

		#region Options

		/// <summary>
		/// Each unsigned count is passed on only if it fits the signed target type, otherwise as
		/// null. For example, fsBlocks of 2^63 exceeds long.MaxValue and becomes null, and fsBsize
		/// of 4294967296 exceeds int.MaxValue and becomes null. Read-only comes from bit 0x1 of
		/// fsFlag, so flag 3 gives true and 2 gives false.
		/// </summary>
		public override SftpFileSystemInfo nhpbl()
		{
			return new SftpFileSystemInfo(
				this.fsBlocks <= long.MaxValue ? (long?)this.fsBlocks : null,
				this.fsBsize <= int.MaxValue ? (int?)this.fsBsize : null,
				this.fsBfree <= long.MaxValue ? (long?)this.fsBfree : null,
				this.fsBavail <= long.MaxValue ? (long?)this.fsBavail : null,
				this.fsFsid <= long.MaxValue ? (long?)this.fsFsid : null,
				(this.fsFlag & kReadOnlyFlag) != 0
				);
		}

		#endregion

		#region Internal Fields

		/// <summary>
		/// Values are kept exactly as read; conversion to signed, nullable values happens only in
		/// nhpbl.
		/// </summary>
		uint m_requestId;
		ulong fsBsize;
		ulong fsFrsize;
		ulong fsBlocks;
		ulong fsBfree;
		ulong fsBavail;
		ulong fsFiles;
		ulong fsFfree;
		ulong fsFavail;
		ulong fsFsid;
		ulong fsFlag;
		ulong fsNamemax;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			// Lists the raw fields in the order they were read.
			return licmh.cubxy(@"SSH_FXP_EXTENDED_REPLY ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11})", m_requestId, fsBsize, fsFrsize, fsBlocks, fsBfree, fsBavail, fsFiles, fsFfree, fsFavail, fsFsid, fsFlag, fsNamemax);
		}

		#endregion
	}

	/// <summary>
	/// Packet that implements the "fsync@openssh.com" SSH_FXP_EXTENDED packet.
	/// </summary>
	internal class rqtlz : dltcm
	{
		#region Construction

		/// <summary>
		/// Extended request that names an open handle; its reply is parsed as ikmir.
		/// </summary>
		public rqtlz(uint requestId, byte[] handle)
		{
			m_requestId = requestId;
			m_handle = handle;
		}

		#endregion

		#region Options

		public const string kFsyncExtension = "fsync@openssh.com";

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_EXTENDED);
			surhb(w, m_requestId);
			// The extension name precedes the handle bytes.
			eqhyn(w, kFsyncExtension);
			vpbhw(w, m_handle, false);
		}

		public override SftpPacket redva(byte[] buffer, int offset, int count, Encoding encoding)
		{
			// The reply is parsed from the same byte range as an ikmir.
			return new ikmir(buffer, offset, count, encoding);
		}

		public override Type twcav
		{
			// No dedicated reply type is reported here, although redva still builds a
			// generic success reply; code that relies on twcav sees null for this request.
			get { return null; }
		}

		#endregion

		#region Members

		private uint m_requestId;
		private byte[] m_handle;

		#endregion

		#region Object & operators

		public override string ToString()
		{
			return licmh.cubxy(@"SSH_FXP_EXTENDED ({0}, '{1}', '{2}')", m_requestId, kFsyncExtension, m_handle);
		}

		#endregion
	}

	#endregion
}
