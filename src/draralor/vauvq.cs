/*
 * Reads the client hello's rrtjl bytes into a sequence of vdxbb, one per entry, and yields nothing
 * for null or empty data.
 */
using System;
using System.Collections.Generic;

namespace draralor
{
	internal static class vauvq
	{
		/// <summary>
		/// Gets the cipher suites offered by the client, in order of client's preference.
		/// </summary>
		public static IEnumerable<vdxbb> vxfeg (this wwhha clientHello)
		{
			if (clientHello == null)
				throw new ArgumentNullException ("clientHello");

			// Kept apart from the iterator so the null check throws at call time, not on the first
			// enumeration.
			return EnumerateCipherSuites (clientHello);
		}

		private static IEnumerable<vdxbb> EnumerateCipherSuites (wwhha clientHello)
		{
			if (clientHello.rrtjl == null || clientHello.rrtjl.Length == 0)
				yield break;

			using (var reader = uduht.uonkx.zgjxp ((dzieq<byte>)clientHello.rrtjl))
			{
				while (!xawuw.lbnql (reader))
				{
					var suite = (hvxvq)reader.wiroe ();
					var offset = reader.wkqoh;
					var length = reader.wiroe ();
					// The slice starts where the length was read and spans length + 2 bytes.
					var data = reader.rlhtf ().vwwze (offset, length + 2);
					reader.ibfhi (length);
					yield return vdxbb.gqpmt (suite, data, wiesh.eprpw);
				}
			}
		}
	}
}
