using Rebex.Security.Cryptography;

namespace draralor
{
	/// <summary>
	/// An OBJECT IDENTIFIER element that is filled when read.
	/// </summary>
	internal class pcuik : yxqtu
	{
		private readonly ObjectIdentifier oid;

		public pcuik()
		{
			oid = new ObjectIdentifier();
		}

		public pcuik(ObjectIdentifier oid)
		{
			this.oid = oid;
		}

		public pcuik(string oid) : this(ObjectIdentifier.Parse(oid))
		{
		}

		public ObjectIdentifier malhf
		{
			get { return oid; }
		}

		void yxqtu.qprjn(qliey tag, bool isConstructed, int length)
		{
			((yxqtu)oid).qprjn(tag, isConstructed, length);
		}

		yxqtu yxqtu.rxaer(qliey tag, bool isConstructed, int index)
		{
			return null;
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
			((yxqtu)oid).dgiwg(buffer, offset, count);
		}

		void yxqtu.bzrvn()
		{
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			writer.kmhcy(oid);
		}
	}
}
