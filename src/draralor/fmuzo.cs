/*
 * Writes a header's three fields to a packet stream in a fixed order, and writes a byte segment:
 * nothing if hgfpu is set, one bisix call if eyars is set, otherwise each eevpt part in turn by
 * recursion.
 */
using System;

namespace draralor
{
	internal static class fmuzo
	{
		public static void jdgcf(this estfw packetStream, plwlb header)
		{
			if (packetStream == null)
				throw new ArgumentNullException("packetStream");

			packetStream.inwhm(header.ifrtt);
			packetStream.inwhm(header.akqef);
			packetStream.inwhm(header.cjrqk);
		}

		public static void nuitk(this estfw packetStream, dzieq<byte> data)
		{
			if (packetStream == null)
				throw new ArgumentNullException("packetStream");

			if (data.hgfpu)
				return;

			if (data.eyars)
			{
				packetStream.bisix(data.uwori, data.ymzvh, data.pgxxk);
				return;
			}

			foreach (dzieq<byte> part in data.eevpt)
			{
				nuitk(packetStream, part);
			}
		}
	}
}
