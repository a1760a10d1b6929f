/*
 * Writes type byte 81 followed by the values array via syorb.
 */
using Rebex;
using Rebex.Net;

namespace draralor {
	class ungxa : ojmox
	{
		private object[] values;

		public object[] eeepf { get { return this.values; } }

		public override void nqvsx(idvtn p0) {
			eeufy(p0, 81);
			syorb(p0, this.values);
		}
	}
}
