using System;
using System.Text;
using Rebex.Net;

namespace draralor
{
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
}
