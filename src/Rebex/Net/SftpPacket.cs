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
