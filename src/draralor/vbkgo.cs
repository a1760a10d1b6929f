using System;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;

namespace draralor
{
	/// <summary>
	/// The error-handler nodes of the TLS 1.3 graph (one per message type). Values pass
	/// unchanged. An error met for the first time, or a peer's alert, is marked as passed on
	/// (hcgfj.MarkPropagated), handed to the handshake's error handler (which answers with an
	/// alert and ends the handshake) and then sent on, so the channel (honbd) fails the requests waiting for it; an
	/// error already passed on only goes on.
	/// </summary>
	internal static class vbkgo
	{
		public static Func<mmylx<T>, zhqce, eyypu, Task<idwis<zhqce, mmylx<T>>>> tttgh<T>(honbd controller, Func<hcgfj, eyypu, Task> errorHandler, vtfit alertWriter, vujbm log)
		{
			if (controller == null)
			{
				throw new ArgumentNullException("controller");
			}
			if (errorHandler == null)
			{
				throw new ArgumentNullException("errorHandler");
			}
			return async (input, state, context) =>
			{
				if (input.qmtpb)
				{
					return ltdpr.ixvpb<mmylx<T>, zhqce>(state, input);
				}
				hcgfj error = input.iausw;
				// A peer's alert comes marked as passed on (the peer knows it), and the handshake
				// must still learn of it.
				bool remote = error.rllrq.xtkrj && error.rllrq.rfcmq().lrnbh();
				if (error.MarkPropagated() || remote)
				{
					if (log != null)
					{
						log.zrwmq(LogLevel.Debug, "TLS", "Connection {0}: handling error: {1}.", controller.uaxtj, error);
					}
					await errorHandler(error, context).ConfigureAwait(false);
				}
				return ltdpr.ixvpb<mmylx<T>, zhqce>(state, input);
			};
		}
	}
}
