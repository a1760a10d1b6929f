/*
 * Supplies three cached handler delegates that turn an incoming khlec, mptrx or hutcq into an
 * ltdpr result, always paired with zhqce.lpeqd whatever state was passed in. It also supplies the
 * predicate mofod over hutcq input. The message and alert handlers advance the eyypu passed as
 * rout through ivobu. The record and alert handlers cast its flsyr to akhtb and reliu
 * respectively.
 */
using System;
using System.Linq;

namespace draralor
{
	internal static class uelva
	{
		private static Func<khlec, zhqce, eyypu, idwis<zhqce, mmylx<ygpyk>>> messageHandler;
		private static Func<mptrx, zhqce, eyypu, idwis<zhqce, mmylx<ygpyk>>> recordHandler;
		private static Func<hutcq, zhqce, eyypu, idwis<zhqce, mmylx<ygpyk>>> alertHandler;

		public static Func<khlec, zhqce, eyypu, idwis<zhqce, mmylx<ygpyk>>> jssfw()
		{
			return messageHandler ?? (messageHandler = new Func<khlec, zhqce, eyypu, idwis<zhqce, mmylx<ygpyk>>>(handleMessage));
		}

		public static Func<mptrx, zhqce, eyypu, idwis<zhqce, mmylx<ygpyk>>> wtxel()
		{
			return recordHandler ?? (recordHandler = new Func<mptrx, zhqce, eyypu, idwis<zhqce, mmylx<ygpyk>>>(handleRecord));
		}

		public static Func<hutcq, zhqce, eyypu, idwis<zhqce, mmylx<ygpyk>>> ldohx()
		{
			return alertHandler ?? (alertHandler = new Func<hutcq, zhqce, eyypu, idwis<zhqce, mmylx<ygpyk>>>(handleAlert));
		}

		public static bool mofod(mmylx<hutcq> inputData, eyypu rout)
		{
			// When nzijp is set, the answer comes from iausw.mkzrw and the hutcq value is never
			// read.
			if (inputData.nzijp)
			{
				return inputData.iausw.mkzrw;
			}
			hutcq value = inputData.otyfh;
			bool result;
			if (value.jtlyg == drsad.bpqja)
			{
				result = (value.dtqqu == wjbac.ucqsb);
			}
			else
			{
				result = false;
			}
			return result;
		}

		private static idwis<zhqce, mmylx<ygpyk>> handleMessage(khlec message, zhqce state, eyypu rout)
		{
			hcgfj wrapped = new hcgfj(message);
			rout.ivobu();
			return ltdpr.ixvpb<mmylx<ygpyk>, zhqce>(zhqce.lpeqd, rlphg.jhbhy<ygpyk>(wrapped));
		}

		private static idwis<zhqce, mmylx<ygpyk>> handleRecord(mptrx record, zhqce state, eyypu rout)
		{
			// flsyr must be an akhtb, otherwise the cast yields null and reading ormxr throws.
			akhtb current = rout.flsyr as akhtb;
			// An ormxr above 1 calls csfxv and emits nothing, while a value of 1 or less emits
			// current as a single item.
			if (current.ormxr > 1)
			{
				current.csfxv();
				return ltdpr.qvjao<mmylx<ygpyk>, zhqce>(zhqce.lpeqd, Enumerable.Empty<mmylx<ygpyk>>());
			}
			ygpyk result = current as ygpyk;
			return ltdpr.ixvpb<mmylx<ygpyk>, zhqce>(zhqce.lpeqd, rlphg.trabs<ygpyk>(result));
		}

		private static idwis<zhqce, mmylx<ygpyk>> handleAlert(hutcq alert, zhqce state, eyypu rout)
		{
			reliu current = rout.flsyr as reliu;
			ygpyk result = current;
			rout.ivobu();
			return ltdpr.ixvpb<mmylx<ygpyk>, zhqce>(zhqce.lpeqd, rlphg.trabs<ygpyk>(result));
		}
	}
}
