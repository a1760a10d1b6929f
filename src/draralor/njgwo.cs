/*
 * Type 61 message holding a single byte-array payload, either wrapped from a caller's array or
 * parsed from a buffer. nqvsx writes the payload back after the type byte.
 */
using Rebex;
using Rebex.Net;
using System.Text;

namespace draralor {
	class njgwo : ojmox
	{
		private byte[] message;

		public override void nqvsx(idvtn p0) {
			eeufy(p0, 61);
			vpbhw(p0, this.message, false);
		}

		public byte[] nlatn { get { return this.message; } }

		public njgwo(byte[] message) {
			// Keeps the caller's array, not a copy.
			this.message = message;
		}

		public njgwo(byte[] buffer, int offset, int count, Encoding encoding) {
			mhwqh packetReader = new mhwqh(buffer, offset, count, encoding);
			byte packetType = packetReader.nrumc();
			if (packetType != 61) {
				throw new SshException(usjdr.ProtocolError, licmh.cubxy("Unexpected packet {0}.", (object)packetType));
			}

			this.message = packetReader.qgiif();
		}
	}
}
