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
			if (controller == null) throw new ArgumentNullException(nameof(controller));
			if (alertWriter == null) throw new ArgumentNullException(nameof(alertWriter));
			if (log == null) throw new ArgumentNullException(nameof(log));

			// A missing handler becomes a no-op.
			Func<hcgfj, eyypu, Task> handleInternalError = errorHandler ?? ((error, context) => hympc.gsqfc);

			return async (input, state, context) =>
			{
				if (input.qmtpb)
				{
					return ltdpr.ixvpb<mmylx<T>, zhqce>(state, input);
				}
				try
				{
					hcgfj error = input.iausw;
					// A peer's alert comes marked as passed on (the peer knows it), and the handshake
					// must still learn of it.
					bool remote = error.rllrq.xtkrj && error.rllrq.rfcmq().lrnbh();
					if (error.MarkPropagated() || remote)
					{
						LogError(log, error);
						log.zrwmq(LogLevel.Debug, "TLS", "Connection {0}: handling error: {1}.", controller.uaxtj, error);
						await handleInternalError(error, context).ConfigureAwait(false);
					}
				}
				catch (Exception ex)
				{
					// Any failure while handling is reported to the handler and swallowed, so the
					// original response still goes out.
					await handleInternalError((hcgfj)ex, context).ConfigureAwait(false);
				}
				return ltdpr.ixvpb<mmylx<T>, zhqce>(state, input);
			};
		}

		private static void LogError(vujbm log, hcgfj error)
		{
			// Only fatal errors are logged; a warning alert (such as close_notify) is not.
			if (!tjnvt.mfqle(log, LogLevel.Error) || (error.rllrq.xtkrj && error.rllrq.rfcmq().gjtxx != tdwbk.Fatal)) return;

			if (!string.IsNullOrEmpty(error.phrpf))
			{
				tjnvt.zrwmq(log, LogLevel.Error, "TLS", "An error occurred: {0}", new object[] { error.phrpf });
			}

			// A sent alert takes precedence over a received one; at most one of the two is logged.
			if (error.rllrq.xtkrj && !error.rllrq.rfcmq().lrnbh())
			{
				tjnvt.zrwmq(log, LogLevel.Error, "TLS", "An error occurred: {0}", new object[] { error.rllrq.rfcmq().elybn() });
			}
			else if (error.rllrq.xtkrj)
			{
				tjnvt.zrwmq(log, LogLevel.Error, "TLS", "An error occurred: {0}.", new object[] { error.rllrq.rfcmq().elybn() });
			}
		}
	}
}
