/*
 * Outgoing-only type 66 message that writes a single byte array after the type byte.
 */
using Rebex;
using Rebex.Net;

namespace draralor {
	class wwksl : ojmox
	{
		private byte[] message;

		public override void nqvsx(idvtn p0) {
			eeufy(p0, 66);
			vpbhw(p0, this.message, false);
		}

		public byte[] jlpcv { get { return this.message; } }

		public wwksl(byte[] message) {
			this.message = message;
		}
	}
}
