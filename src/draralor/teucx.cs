/*
 * Type 82 message with no body: nqvsx writes only the type byte, and the parsing constructor just
 * checks that byte.
 */
using Rebex;
using Rebex.Net;
using System.Text;

namespace draralor {
	class teucx : ojmox
	{
		public override void nqvsx(idvtn p0) {
			eeufy(p0, 82);
		}

		public teucx(byte[] buffer, int offset, int count, Encoding encoding) {
			mhwqh packetReader = new mhwqh(buffer, offset, count, encoding);
			byte packetType = packetReader.nrumc();
			if (packetType != 82) {
				throw new SshException(usjdr.ProtocolError, licmh.cubxy("Unexpected packet {0}.", (object)packetType));
			}
		}

		public teucx() {
		}
	}
}
