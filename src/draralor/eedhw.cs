/*
 * Builds a delegate that deserializes the payload carried by a mmylx<hutcq>, logs the result under
 * the TLS category and wraps it as a successful hcgfj. Separately, nwbec evaluates such input with
 * two cached predicates: one accepts any hcgfj, and the other matches a hutcq only on two field
 * values.
 */
using System;

namespace draralor
{
	internal static class eedhw
	{
		private static Func<hcgfj, bool> messagePredicate;
		private static Func<hutcq, bool> alertPredicate;

		public static Func<mmylx<hutcq>, mmylx<khlec>> eohdr(uemvv deserializer, vujbm log)
		{
			if (deserializer == null)
			{
				throw new ArgumentNullException("deserializer");
			}
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}
			return delegate(mmylx<hutcq> x)
			{
				hutcq value = x.otyfh;
				khlec data;
				// The source from zgjxp is disposed right after fpmee returns, before the result
				// is logged and wrapped.
				using (hywmj deserializationSource = uduht.uonkx.zgjxp(value.fyazq))
				{
					data = deserializer.fpmee(deserializationSource);
				}
				eedhw.wbypy(log, data);
				return rlphg.jhbhy<khlec>(new hcgfj(data, deqwe<Exception>.pmvke, true));
			};
		}

		private static void wbypy(vujbm log, khlec message)
		{
			// Only Debug level adds the elybn detail, while the Verbose line with the whole
			// message is attempted on every call.
			if (tjnvt.mfqle(log, Rebex.LogLevel.Debug))
			{
				tjnvt.zrwmq(log, Rebex.LogLevel.Debug, "TLS", "Alert:{0} was received.", message.elybn());
			}
			tjnvt.zrwmq(log, Rebex.LogLevel.Verbose, "TLS", "Received {0}.", message);
		}

		public static bool nwbec(mmylx<hutcq> inputData, eyypu routDeserializeMessage)
		{
			if (messagePredicate == null)
			{
				messagePredicate = new Func<hcgfj, bool>(acceptMessage);
			}
			Func<hcgfj, bool> onMessage = messagePredicate;
			if (alertPredicate == null)
			{
				alertPredicate = new Func<hutcq, bool>(matchesAlert);
			}
			return inputData.pugoo<bool>(onMessage, alertPredicate);
		}

		private static bool acceptMessage(hcgfj message)
		{
			return true;
		}

		private static bool matchesAlert(hutcq alert)
		{
			return alert.jtlyg == drsad.bpqja && alert.dtqqu == wjbac.feeei;
		}
	}
}
