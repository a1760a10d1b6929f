using System;
using System.Text;
using Rebex.Net;

namespace draralor
{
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
}
