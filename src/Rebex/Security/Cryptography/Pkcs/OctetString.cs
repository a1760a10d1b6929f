using draralor;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// ASN.1 OCTET STRING.
	/// </summary>
	internal class OctetString : iwnlf
	{
		public OctetString() : base(qliey.vyujs, null)
		{
		}

		public OctetString(byte[] value) : base(qliey.vyujs, value)
		{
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
