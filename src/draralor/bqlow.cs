using System;
using System.Text;
using Rebex.Net;

namespace draralor
{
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
