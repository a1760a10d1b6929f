using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
	/// <summary>
	/// ASN.1 OCTET STRING.
	/// </summary>
	internal class aqmmx : iwnlf
	{
		public aqmmx() : base(qliey.vyujs, null)
		{
		}

		public aqmmx(byte[] value) : base(qliey.vyujs, value)
		{
		}

		public aqmmx(byte[] value, bool clone) : base(qliey.vyujs, clone ? (byte[])value.Clone() : value)
		{
		}

		/// <summary>
		/// Decodes an encoded OCTET STRING.
		/// </summary>
		public static aqmmx apbum(byte[] encoded)
		{
			var value = new aqmmx();
			mmqvf.dqtyf(value, encoded);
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

		public override void qprjn(qliey tag, bool constructed, int length)
		{
			draralor.mmqvf.sbzcg(qliey.vyujs, tag, constructed);
			base.qprjn(tag, constructed, length);
		}
	}
}
