/*
 * Abstract base that holds a gqgip access mode fixed at construction. jmwcz and lbyez throw pvqtw
 * when the lmejo or fwctn bit is missing. CanWrite tests the same fwctn bit, and ForceFlush just
 * calls the abstract qvszd.
 */
using System;

namespace draralor
{
	abstract class ypkzj : feove, qtqiy
	{
		private gqgip accessMode;
		public abstract Int32 ikhjj(Byte[] buffer, Int32 offset, Int32 count);
		public abstract void bbmcl(Byte[] buffer, Int32 offset, Int32 count);
		public abstract Int64 kwicx(tpgms origin, Int64 offset);
		public abstract void qbnlg(iazol size);
		public abstract void qvszd();
		public abstract void dksav(Boolean disposing);
		protected ypkzj(gqgip accessMode)
		{
			this.accessMode = accessMode;
		}
		public void jmwcz()
		{
			CheckReadable(accessMode);
		}
		public void lbyez()
		{
			CheckWritable(accessMode);
		}
		public static void CheckReadable(gqgip mode)
		{
			// Static, so a mode can be checked without an instance.
			if ((mode & gqgip.lmejo) == 0) throw new pvqtw(hjvfm.kltxq, "File not open for reading.");
		}
		public static void CheckWritable(gqgip mode)
		{
			if ((mode & gqgip.fwctn) == 0) throw new pvqtw(hjvfm.jawji, "File not open for writing.");
		}
		public Boolean CanWrite
		{
			get			{				return !((accessMode & gqgip.fwctn) == 0);			}
		}
		public void ForceFlush()
		{
			qvszd();
		}
	}
}
