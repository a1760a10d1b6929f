using System;
using System.Text;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Base of the SFTP packets (draft-ietf-secsh-filexfer): the packet type codes and the 64-bit
	/// writer that the SSH message writers of <see cref="ojmox"/> lack.
	/// </summary>
	internal abstract class SftpPacket : ojmox
	{
		public const byte SSH_FXP_INIT = 1;
		public const byte SSH_FXP_VERSION = 2;
		public const byte SSH_FXP_OPEN = 3;
		public const byte SSH_FXP_CLOSE = 4;
		public const byte SSH_FXP_READ = 5;
		public const byte SSH_FXP_WRITE = 6;
		public const byte SSH_FXP_LSTAT = 7;
		public const byte SSH_FXP_FSTAT = 8;
		public const byte SSH_FXP_SETSTAT = 9;
		public const byte SSH_FXP_FSETSTAT = 10;
		public const byte SSH_FXP_OPENDIR = 11;
		public const byte SSH_FXP_READDIR = 12;
		public const byte SSH_FXP_REMOVE = 13;
		public const byte SSH_FXP_MKDIR = 14;
		public const byte SSH_FXP_RMDIR = 15;
		public const byte SSH_FXP_REALPATH = 16;
		public const byte SSH_FXP_STAT = 17;
		public const byte SSH_FXP_RENAME = 18;
		public const byte SSH_FXP_READLINK = 19;
		public const byte SSH_FXP_SYMLINK = 20;
		public const byte SSH_FXP_STATUS = 101;
		public const byte SSH_FXP_HANDLE = 102;
		public const byte SSH_FXP_DATA = 103;
		public const byte SSH_FXP_NAME = 104;
		public const byte SSH_FXP_ATTRS = 105;
		public const byte SSH_FXP_EXTENDED = 200;
		public const byte SSH_FXP_EXTENDED_REPLY = 201;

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
