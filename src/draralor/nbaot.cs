/*
 * Writes a message whose type byte is an mjinc value, followed by a recipient channel number.
 */
using System;
using Rebex;
using Rebex.Net;

namespace draralor {
	class nbaot : ojmox
	{
		private mjinc packet;
		private uint recipientChannel;
		public override void nqvsx(idvtn p0) {
			eeufy(p0, (byte)this.packet);
			surhb(p0, this.recipientChannel);
		}

		public nbaot(mjinc packet, uint recipientChannel)
		{
			switch (packet) {
			case mjinc.brjji:
			case mjinc.hdpfj:
			case mjinc.uhnzk:
			case mjinc.exlbi:
			case mjinc.oxift:
				break;
			// Any other mjinc value throws NotSupportedException, so nqvsx can only emit the five
			// listed types.
			default:
				throw new NotSupportedException();
			}

			this.packet = packet;
			this.recipientChannel = recipientChannel;
		}
	}
}
