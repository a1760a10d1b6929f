/*
 * Type 93 message carrying a recipient channel number and a count of bytes to add. It is either
 * built from the two values or parsed from a buffer, and nqvsx writes them in the order the parser
 * reads them.
 */
using Rebex;
using Rebex.Net;
using System.Text;

namespace draralor {
	class aaecq : ojmox
	{
		private uint recipientChannel;
		private uint bytesToAdd;
		public uint mgeps {
			get {
				return this.recipientChannel;
			}
		}

		public uint rojzc {
			get {
				return this.bytesToAdd;
			}
		}

		public override void nqvsx(idvtn p0) {
			eeufy(p0, 93);
			surhb(p0, this.recipientChannel);
			surhb(p0, this.bytesToAdd);
		}

		public aaecq(uint recipientChannel, uint bytesToAdd)
		{
			this.recipientChannel = recipientChannel;
			this.bytesToAdd = bytesToAdd;
		}

		public aaecq(byte[] buffer, int offset, int count, Encoding encoding)
		{
			mhwqh packetReader = new mhwqh(buffer, offset, count, encoding);
			byte packetType = packetReader.nrumc();
			// Any other leading byte is rejected as a protocol error before a field is read.
			if (packetType != 93) {
				throw new SshException(usjdr.ProtocolError, licmh.cubxy("Unexpected packet {0}.", (object)packetType));
			}

			this.recipientChannel = packetReader.zoxhg();
			this.bytesToAdd = packetReader.zoxhg();
		}
	}
}
