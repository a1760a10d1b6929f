/*
 * Type 65 message carrying one byte-array token, built directly or parsed from a buffer.
 */
using Rebex;
using Rebex.Net;

namespace draralor {
	class eispz : ojmox
	{
		private byte[] errorToken;

		public override void nqvsx(idvtn p0) {
			eeufy(p0, 65);
			vpbhw(p0, this.errorToken, false);
		}

		public byte[] zphqz { get { return this.errorToken; } }

		public eispz(byte[] errorToken) {
			this.errorToken = errorToken;
		}

		public eispz(byte[] buffer, int offset, int count) {
			// Takes no encoding from the caller and passes ASCII, since the only field read is a
			// byte array, not text.
			mhwqh packetReader = new mhwqh(buffer, offset, count, EncodingTools.ASCII);
			byte packetType = packetReader.nrumc();
			if (packetType != 65) {
				throw new SshException(usjdr.ProtocolError, licmh.cubxy("Unexpected packet {0}.", (object)packetType));
			}

			this.errorToken = packetReader.qgiif();
		}
	}
}
