/*
 * Handshake message with no body: its length is only the 4-byte header the base writes, and
 * parsing reads nothing.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using Rebex.Security.Certificates;

namespace draralor
{
	// RFC 2246, section 7.4.5
	internal class ohwqd : bouqe
	{
		public override int lctal { get { return 4; } }

		public override void ktamf(byte[] buffer, int offset) { base.ktamf(buffer, offset); }

		public ohwqd(byte[] buffer, int offset, int length) : base(yfivb.abrxv) { }

		public ohwqd() : base(yfivb.abrxv) { }
	}
}
