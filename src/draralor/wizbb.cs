/*
 * Type 91 message carrying recipient and sender channel numbers, an initial window size and a
 * maximum packet size. It is either parsed from a buffer or built from four values, and nqvsx
 * writes the four uint fields in the same order the parser reads them.
 */
using Rebex;
using Rebex.Net;
using System.Text;

namespace draralor {
	class wizbb : ojmox
	{
		private uint recipientChannel;
		private uint senderChannel;
		private uint initialWindowSize;
		private uint maxPacketSize;
		public uint bbamg {
			get {
				return this.recipientChannel;
			}
		}

		public uint gzrnv {
			get {
				return this.senderChannel;
			}
		}

		public uint nbyak {
			get {
				return this.initialWindowSize;
			}
		}

		public int bafdc {
			get {
				// Clamps to int.MaxValue so the uint is never read as a negative int: a peer
				// sending 4294967295 yields 2147483647, while 32768 passes unchanged.
				if (this.maxPacketSize > 2147483647U) return int.MaxValue;
				return (int)this.maxPacketSize;
			}
		}

		public override void nqvsx(idvtn p0) {
			eeufy(p0, 91);
			surhb(p0, this.recipientChannel);
			surhb(p0, this.senderChannel);
			surhb(p0, this.initialWindowSize);
			surhb(p0, this.maxPacketSize);
		}

		public wizbb(byte[] buffer, int offset, int count, Encoding encoding)
		{
			mhwqh packetReader = new mhwqh(buffer, offset, count, encoding);
			byte packetType = packetReader.nrumc();
			if (packetType != 91) {
				throw new SshException(usjdr.ProtocolError, licmh.cubxy("Unexpected packet {0}.", (object)packetType));
			}

			this.recipientChannel = packetReader.zoxhg();
			this.senderChannel = packetReader.zoxhg();
			this.initialWindowSize = packetReader.zoxhg();
			this.maxPacketSize = packetReader.zoxhg();
		}

		public wizbb(uint recipientChannel, uint senderChannel, uint initialWindowSize, uint maxPacketSize)
		{
			this.recipientChannel = recipientChannel;
			this.senderChannel = senderChannel;
			this.initialWindowSize = initialWindowSize;
			this.maxPacketSize = maxPacketSize;
		}
	}
}
