using System;
using draralor;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// ASN.1 OCTET STRING.
	/// </summary>
	internal class OctetString : yxqtu
	{
		private byte[] _value;

		public OctetString()
		{
		}

		public OctetString(byte[] value)
		{
			_value = value;
		}

		public byte[] Value
		{
			get { return _value; }
		}

		void yxqtu.qprjn(qliey tag, bool constructed, int length)
		{
			AsnSerializer.CheckTag(qliey.vyujs, tag, constructed);
		}

		yxqtu yxqtu.rxaer(qliey tag, bool constructed, int index)
		{
			return null;
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
			_value = new byte[count];
			Buffer.BlockCopy(buffer, offset, _value, 0, count);
		}

		void yxqtu.bzrvn()
		{
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			writer.vxdwq(qliey.vyujs, _value);
		}
	}
}
