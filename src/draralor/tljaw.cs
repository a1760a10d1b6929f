using System;

namespace draralor
{
	/// <summary>
	/// The nodes that ask for more bytes: when a record (omdrx) or a handshake message (pibtt) is
	/// not whole yet, the receive request of the flow goes back to the receive channel, sized to at
	/// least the bytes still missing.
	/// </summary>
	internal static class tljaw
	{
		public static Func<hutcq, zhqce, eyypu, idwis<zhqce, mmylx<reliu>>> omdrx()
		{
			return (record, state, context) => Again(context, record.MissingBytesForFullRecord, state);
		}

		/// <summary>Takes the records not read whole (header or body still missing).</summary>
		public static bool pxznd(mmylx<hutcq> input, eyypu context)
		{
			return input.qmtpb && (input.otyfh.jtlyg == drsad.qhiti || input.otyfh.jtlyg == drsad.jqyzh);
		}

		public static Func<sbnsj, zhqce, eyypu, idwis<zhqce, mmylx<reliu>>> pibtt()
		{
			return (message, state, context) =>
			{
				nujcg incomplete = message as nujcg;
				// The pending read grows to at least the length the handshake message still needs
				// and never shrinks.
				reliu request = context.flsyr as reliu;
				int missing = incomplete == null ? 0 : incomplete.vrfbj;
				return Again(context, request == null ? missing : Math.Max(request.ggblo(0), missing), state);
			};
		}

		/// <summary>Takes the pseudo messages that stand for a handshake message not read whole (nujcg).</summary>
		public static bool crxov(mmylx<sbnsj> input, eyypu context)
		{
			return input.qmtpb && input.otyfh is nujcg;
		}

		private static idwis<zhqce, mmylx<reliu>> Again(eyypu context, int missingBytes, zhqce state)
		{
			reliu request = context.flsyr as reliu;
			if (request == null)
			{
				return ltdpr.ixvpb<mmylx<reliu>, zhqce>(state, new mmylx<reliu>(hcgfj.FromAlert("TLS 1.3: A receive request is missing in the data flow.", jlldc.hkbjr)));
			}
			request.kgsqf = missingBytes > 0 ? (int?)missingBytes : null;
			return ltdpr.ixvpb<mmylx<reliu>, zhqce>(state, new mmylx<reliu>(request));
		}
	}
}
