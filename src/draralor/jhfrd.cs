/*
 * Handshake message with an empty body, of type ywlyw. Its constructors ignore the input buffer,
 * and its serialized form is only the 4-byte header.
 */
namespace draralor {
	using Rebex;
	using Rebex.IO;
	using Rebex.Net;
	using Rebex.Security;
	using Rebex.Security.Certificates;
	using Rebex.Security.Cryptography;

	internal class jhfrd : bouqe {
		public override int lctal {
			// The message is exactly the 4-byte header, so the base class writes a body length of
			// 0.
			get { return 4; }
		}

		public override void ktamf(byte[] buffer, int offset) {
			base.ktamf(buffer, offset);
		}

		public jhfrd(byte[] buffer, int offset, int length) : base(yfivb.ywlyw) {
		}

		public jhfrd() : base(yfivb.ywlyw) {
		}

	}
}
