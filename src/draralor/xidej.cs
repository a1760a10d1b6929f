using System;
using System.Threading.Tasks;

namespace draralor
{
	/// <summary>
	/// The receive channel: for each receive request it reads once from the transport and passes
	/// the bytes on to the record reader. At least the bytes still missing for a record or message
	/// (reliu.kgsqf) are asked for; the end of the stream gives an empty error, which ends the
	/// request with 0 (thpkd.altcv).
	/// </summary>
	internal static class xidej
	{
		/// <summary>A TLS record at its largest: header, 2^14 bytes of plaintext and 256 of expansion (RFC 8446 5.2).</summary>
		private const int RecordLength = 5 + 16384 + 256;

		public static Func<reliu, bur, eyypu, Task<idwis<bur, mmylx<dzieq<byte>>>>> bqsdo(hmevj channel)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return async (request, state, context) =>
			{
				if (state == null)
				{
					state = new bur();
				}
				int length = Math.Max(request.ggblo(RecordLength), RecordLength);
				byte[] buffer = new byte[length];
				int count = await channel.cfpiw(new ArraySegment<byte>(buffer, 0, length)).ConfigureAwait(false);
				state.ewptt += count;
				if (count <= 0)
				{
					return ltdpr.ixvpb<mmylx<dzieq<byte>>, bur>(state, new mmylx<dzieq<byte>>(new hcgfj(deqwe<khlec>.pmvke, deqwe<Exception>.pmvke, false)));
				}
				return ltdpr.ixvpb<mmylx<dzieq<byte>>, bur>(state, new mmylx<dzieq<byte>>(new dzieq<byte>(buffer, 0, count)));
			};
		}

		/// <summary>
		/// Takes errors and the requests that need bytes from the transport: none left unread (see
		/// cxjkv.jaown), or the unread bytes are a record not whole yet (tljaw.omdrx sends it back).
		/// </summary>
		public static bool coint(mmylx<reliu> input, eyypu context)
		{
			return input.nzijp || !input.otyfh.amzzk || input.otyfh.rafqx > 0 && System.Linq.Enumerable.Last(input.otyfh.mumey).jtlyg != drsad.bpqja;
		}

		/// <summary>The state of the receive channel: the bytes read so far.</summary>
		public sealed class bur
		{
			public long ewptt { get; set; }
		}
	}
}
