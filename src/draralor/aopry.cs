/*
 * Outgoing-only type 94 message carrying a channel number and a slice of a caller's byte array.
 */
using Rebex;
using Rebex.Net;

namespace draralor {
	class aopry : ojmox
	{
		private uint recipientChannel;
		private byte[] buffer;
		private int offset;
		private int count;

		public override void nqvsx(idvtn p0) {
			eeufy(p0, 94);
			surhb(p0, this.recipientChannel);
			zihbc(p0, this.buffer, this.offset, this.count, false);
		}

		public aopry(uint recipientChannel, byte[] buffer, int offset, int count)
		{
			this.recipientChannel = recipientChannel;
			// Stores the array reference, not a copy, so the range must stay unchanged until nqvsx
			// runs.
			this.buffer = buffer;
			this.offset = offset;
			this.count = count;
		}
	}
}
