/*
 * Type 64 message holding major and minor status codes, a message text and a language tag. It is
 * built for sending or parsed from a buffer, in the field order nqvsx writes.
 */
using Rebex;
using Rebex.Net;
using System.Text;

namespace draralor {
	class ahxpm : ojmox
	{
		private int majorStatus;
		private int minorStatus;
		private string message;
		private string languageTag;

		public override void nqvsx(idvtn p0) {
			eeufy(p0, 64);
			// The signed statuses are cast to uint for writing, and the parser puts them back into
			// int fields.
			surhb(p0, (uint)this.majorStatus);
			surhb(p0, (uint)this.minorStatus);
			eqhyn(p0, this.message);
			eqhyn(p0, this.languageTag);
		}

		public string walmk { get { return this.message; } }
		public ahxpm(int majorStatus, int minorStatus, string message)
		{
			this.majorStatus = majorStatus;
			this.minorStatus = minorStatus;
			this.message = message;
			// Built messages always carry an empty language tag.
			this.languageTag = "";
		}

		public ahxpm(byte[] buffer, int offset, int count, Encoding encoding)
		{
			mhwqh packetReader = new mhwqh(buffer, offset, count, encoding);
			byte packetType = packetReader.nrumc();
			if (packetType != 64) {
				throw new SshException(usjdr.ProtocolError, licmh.cubxy("Unexpected packet {0}.", (object)packetType));
			}

			this.majorStatus = packetReader.udumx();
			this.minorStatus = packetReader.udumx();
			this.message = packetReader.hgkim();
			this.languageTag = packetReader.hgkim();
		}
	}
}
