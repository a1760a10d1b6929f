using System.Security.Cryptography;
using draralor;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// An X.509 extension: its identifier, whether it is critical, and its encoded value, kept as read.
	/// </summary>
	public class CertificateExtension : yxqtu
	{
		private pcuik oid;
		private knpuq critical;
		private aqmmx value;

		internal CertificateExtension()
		{
		}

		void yxqtu.qprjn(qliey tag, bool isConstructed, int length)
		{
			mmqvf.sbzcg(qliey.xhsvy, tag, isConstructed);
		}

		yxqtu yxqtu.rxaer(qliey tag, bool isConstructed, int index)
		{
			switch (index)
			{
				case 0:
					return oid = new pcuik();
				case 1:
					// critical BOOLEAN DEFAULT FALSE may be left out
					if (tag == qliey.fxrte)
						return critical = new knpuq();
					return value = new aqmmx();
				case 2:
					return value = new aqmmx();
			}
			return null;
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
		}

		void yxqtu.bzrvn()
		{
			if (oid == null || value == null)
				throw new CryptographicException("Invalid certificate extension.");
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			if (critical == null)
				writer.gftyv(qliey.xhsvy, new yxqtu[] { oid, value });
			else
				writer.gftyv(qliey.xhsvy, new yxqtu[] { oid, critical, value });
		}
	}
}
