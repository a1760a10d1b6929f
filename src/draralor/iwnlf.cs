using System;

namespace draralor
{
	/// <summary>
	/// Base of primitive ASN.1 elements: the tag and the content octets.
	/// </summary>
	internal abstract class iwnlf : yxqtu
	{
		private qliey tag;
		private byte[] value;

		protected iwnlf()
		{
		}

		protected iwnlf(qliey tag, byte[] value)
		{
			this.tag = tag;
			this.value = value;
		}

		/// <summary>
		/// Gets the content octets.
		/// </summary>
		public byte[] pjqyl
		{
			get { return value; }
		}

		public virtual void qprjn(qliey tag, bool isConstructed, int length)
		{
			this.tag = tag;
		}

		public virtual yxqtu rxaer(qliey tag, bool isConstructed, int index)
		{
			return null;
		}

		public virtual void dgiwg(byte[] buffer, int offset, int count)
		{
			value = new byte[count];
			Buffer.BlockCopy(buffer, offset, value, 0, count);
		}

		public virtual void bzrvn()
		{
		}

		public virtual void tofpd(gxcsx writer)
		{
			writer.vxdwq(tag, value ?? new byte[0]);
		}
	}
}
