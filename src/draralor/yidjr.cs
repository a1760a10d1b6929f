using System;

namespace draralor
{
	/// <summary>
	/// An element under the context-specific tag [n]. A constructed [n] is read as EXPLICIT (the
	/// element is inside it); a primitive [n] hands its content to the element (IMPLICIT).
	/// Written as EXPLICIT.
	/// </summary>
	internal class yidjr : yxqtu
	{
		private readonly yxqtu wrapped;
		private readonly int tagNumber;
		private bool constructed;

		public yidjr(yxqtu inner, int tagNumber)
		{
			if (inner == null)
				throw new ArgumentNullException("inner");
			this.wrapped = inner;
			this.tagNumber = tagNumber;
		}

		public void qprjn(qliey type, bool isConstructed, int length)
		{
			mmqvf.sbzcg(qliey.vruzx, type, isConstructed);
			constructed = isConstructed;
			if (!isConstructed)
				wrapped.qprjn(type, false, length);
		}

		public yxqtu rxaer(qliey type, bool isConstructed, int index)
		{
			return wrapped;
		}

		public void dgiwg(byte[] buffer, int offset, int count)
		{
			wrapped.dgiwg(buffer, offset, count);
		}

		public void bzrvn()
		{
			if (!constructed)
				wrapped.bzrvn();
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			writer.xywui(tagNumber, wrapped);
		}
	}
}
