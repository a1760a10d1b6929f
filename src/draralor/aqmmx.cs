using System;

namespace draralor
{
	/// <summary>
	/// ASN.1 OCTET STRING.
	/// </summary>
	internal class aqmmx : iwnlf
	{
		internal aqmmx()
		{
		}

		/// <summary>
		/// The array is copied by default, so later changes by the caller do not alter this value.
		/// </summary>
		public aqmmx(byte[] data) : this(data, true)
		{
		}

		/// <summary>
		/// With clone false the caller's array is used directly and changes to it show through.
		/// </summary>
		public aqmmx(byte[] data, bool clone) : base(qliey.vyujs, clone ? CloneData(data) : data)
		{
		}

		private static byte[] CloneData(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			return (byte[])data.Clone();
		}

		public override void qprjn(qliey tag, bool isConstructed, int length)
		{
			mmqvf.sbzcg(qliey.vyujs, tag, isConstructed);
			base.qprjn(tag, isConstructed, length);
		}

		public static aqmmx apbum(byte[] data)
		{
			aqmmx value = new aqmmx();
			mmqvf.iixot(value, data, 0, data.Length);
			return value;
		}

		/// <summary>
		/// Gets the DER encoding.
		/// </summary>
		public byte[] bvhid()
		{
			return gxcsx.jbwia(this);
		}

		public byte[] Value
		{
			get { return pjqyl; }
		}
	}
}
