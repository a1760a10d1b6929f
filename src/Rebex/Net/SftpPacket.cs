using System;
using System.Text;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Base of the SFTP packets (draft-ietf-secsh-filexfer): the packet type codes (SftpPacketCode) and the 64-bit
	/// writer that the SSH message writers of <see cref="ojmox"/> lack.
	/// </summary>
	internal abstract class SftpPacket : ojmox
	{
		public const byte SSH_FXP_INIT = (byte)SftpPacketCode.Init;
		public const byte SSH_FXP_VERSION = (byte)SftpPacketCode.Version;
		public const byte SSH_FXP_OPEN = (byte)SftpPacketCode.Open;
		public const byte SSH_FXP_CLOSE = (byte)SftpPacketCode.Close;
		public const byte SSH_FXP_READ = (byte)SftpPacketCode.Read;
		public const byte SSH_FXP_WRITE = (byte)SftpPacketCode.Write;
		public const byte SSH_FXP_LSTAT = (byte)SftpPacketCode.LStat;
		public const byte SSH_FXP_FSTAT = (byte)SftpPacketCode.FStat;
		public const byte SSH_FXP_SETSTAT = (byte)SftpPacketCode.SetStat;
		public const byte SSH_FXP_FSETSTAT = (byte)SftpPacketCode.FSetStat;
		public const byte SSH_FXP_OPENDIR = (byte)SftpPacketCode.OpenDir;
		public const byte SSH_FXP_READDIR = (byte)SftpPacketCode.ReadDir;
		public const byte SSH_FXP_REMOVE = (byte)SftpPacketCode.Remove;
		public const byte SSH_FXP_MKDIR = (byte)SftpPacketCode.MkDir;
		public const byte SSH_FXP_RMDIR = (byte)SftpPacketCode.RmDir;
		public const byte SSH_FXP_REALPATH = (byte)SftpPacketCode.RealPath;
		public const byte SSH_FXP_STAT = (byte)SftpPacketCode.Stat;
		public const byte SSH_FXP_RENAME = (byte)SftpPacketCode.Rename;
		public const byte SSH_FXP_READLINK = (byte)SftpPacketCode.ReadLink;
		public const byte SSH_FXP_SYMLINK = (byte)SftpPacketCode.Symlink;
		public const byte SSH_FXP_STATUS = (byte)SftpPacketCode.Status;
		public const byte SSH_FXP_HANDLE = (byte)SftpPacketCode.Handle;
		public const byte SSH_FXP_DATA = (byte)SftpPacketCode.Data;
		public const byte SSH_FXP_NAME = (byte)SftpPacketCode.Name;
		public const byte SSH_FXP_ATTRS = (byte)SftpPacketCode.Attrs;
		public const byte SSH_FXP_EXTENDED = (byte)SftpPacketCode.Extended;
		public const byte SSH_FXP_EXTENDED_REPLY = (byte)SftpPacketCode.ExtendedReply;

		internal static void WriteInt64(idvtn writer, long value)
		{
			surhb(writer, (uint)((ulong)value >> 32));
			surhb(writer, (uint)value);
		}

		internal static string ToHexString(byte[] data)
		{
			return data == null ? "" : Convert.ToHexString(data);
		}
	}
}

namespace draralor
{
	using Rebex.Net;

	/// <summary>
	/// SSH_FXP_INIT: the client's protocol version.
	/// </summary>
	internal class uzcgm : SftpPacket
	{
		private readonly int version;

		public uzcgm(int version)
		{
			this.version = version;
		}

		public override void nqvsx(idvtn w)
		{
			eeufy(w, SSH_FXP_INIT);
			wdpgc(w, version);
		}

		public override string ToString()
		{
			return licmh.cubxy("SSH_FXP_INIT ({0})", version);
		}
	}

	/// <summary>
	/// SSH_FXP_VERSION: the server's protocol version and its extensions (name, data pairs).
	/// </summary>
	internal class clzoe : SftpPacket
	{
		private readonly int version;
		private readonly string[] names;
		private readonly byte[][] values;

		public clzoe(byte[] buffer, int offset, int count, Encoding encoding)
		{
			mhwqh r = new mhwqh(buffer, offset, count, encoding);
			if (r.nrumc() != SSH_FXP_VERSION)
				throw new InvalidOperationException("Invalid message.");
			version = r.udumx();
			var n = new System.Collections.Generic.List<string>();
			var v = new System.Collections.Generic.List<byte[]>();
			while (r.vvvpx > 0)
			{
				n.Add(Encoding.ASCII.GetString(r.qgiif()));
				v.Add(r.qgiif());
			}
			names = n.ToArray();
			values = v.ToArray();
		}

		/// <summary>
		/// The negotiated version: the server's, never above the one the client asked for.
		/// </summary>
		public int fsith
		{
			get { return version; }
		}

		public aursy zlyck { get; set; }

		/// <summary>
		/// The data of the named extension, decoded with the given encoding; null if not advertised.
		/// </summary>
		public string uikit(string name, Encoding encoding)
		{
			int i = Array.IndexOf(names, name);
			return i < 0 ? null : encoding.GetString(values[i]);
		}

		public override string ToString()
		{
			return licmh.cubxy("SSH_FXP_VERSION ({0})", version);
		}
	}

	/// <summary>
	/// SSH_FXP_STATUS: the status code (qpfhq) and the server's message (jfbhp).
	/// </summary>
	internal class ikmir : SftpPacket
	{
		private readonly uint requestId;

		public ikmir(byte[] buffer, int offset, int count, Encoding encoding)
		{
			mhwqh r = new mhwqh(buffer, offset, count, encoding);
			if (r.nrumc() != SSH_FXP_STATUS)
				throw new InvalidOperationException("Invalid message.");
			requestId = r.zoxhg();
			qpfhq = r.zoxhg();
			// Version 1 and 2 servers send no message and language tag.
			jfbhp = r.vvvpx >= 4 ? r.hgkim() : null;
		}

		public uint qpfhq { get; private set; }

		public string jfbhp { get; private set; }

		public override string ToString()
		{
			return licmh.cubxy("SSH_FXP_STATUS ({0}, {1}, '{2}')", requestId, qpfhq, jfbhp);
		}
	}

	/// <summary>
	/// SSH_FXP_HANDLE: the opaque handle of an open file or directory.
	/// </summary>
	internal class bqlow : SftpPacket
	{
		private readonly uint requestId;

		public bqlow(byte[] buffer, int offset, int count, Encoding encoding)
		{
			mhwqh r = new mhwqh(buffer, offset, count, encoding);
			if (r.nrumc() != SSH_FXP_HANDLE)
				throw new InvalidOperationException("Invalid message.");
			requestId = r.zoxhg();
			duhwc = r.qgiif();
		}

		public byte[] duhwc { get; private set; }

		public override string ToString()
		{
			return licmh.cubxy("SSH_FXP_HANDLE ({0}, 0x{1})", requestId, ToHexString(duhwc));
		}
	}
}
