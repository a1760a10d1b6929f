/*
 * Type 92 message carrying a recipient channel, a reason code, a description and a language tag.
 * One constructor builds it for sending and the other parses it, both in the field order nqvsx
 * writes.
 */
using Rebex;
using Rebex.Net;
using System.Text;

namespace draralor {
	class spalh : ojmox
	{
		private uint recipientChannel;
		private uint reasonCode;
		private string description;
		private string languageTag;

		public override void nqvsx(idvtn p0) {
			eeufy(p0, 92);
			surhb(p0, this.recipientChannel);
			surhb(p0, this.reasonCode);
			eqhyn(p0, this.description);
			eqhyn(p0, this.languageTag);
		}

		public uint zwywt { get { return this.recipientChannel; } }
		public uint bnfkv { get { return this.reasonCode; } }
		public string pabte { get { return this.description; } }
		public spalh(uint recipientChannel, uint reasonCode, string description)
		{
			this.recipientChannel = recipientChannel;
			this.reasonCode = reasonCode;
			this.description = description;
			// Outgoing messages always send an empty language tag, so only parsed ones can carry a
			// real one.
			this.languageTag = "";
		}

		public spalh(byte[] buffer, int offset, int count, Encoding encoding)
		{
			mhwqh packetReader = new mhwqh(buffer, offset, count, encoding);
			byte packetType = packetReader.nrumc();
			if (packetType != 92) {
				throw new SshException(usjdr.ProtocolError, licmh.cubxy("Unexpected packet {0}.", (object)packetType));
			}

			this.recipientChannel = packetReader.zoxhg();
			this.reasonCode = packetReader.zoxhg();
			this.description = packetReader.hgkim();
			// The parsed language tag is kept but exposed by no property.
			this.languageTag = packetReader.hgkim();
		}
	}
}
