using System;
using System.Security.Cryptography;
using draralor;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// An entry of a certificate revocation list: the serial number of a revoked certificate and the time it was revoked.
	/// </summary>
	public class RevokedCertificate : yxqtu
	{
		private dafis serialNumber;
		private zeyew revocationDate;
		private CertificateExtensionCollection extensions;

		internal RevokedCertificate()
		{
		}

		/// <summary>
		/// Gets the serial number (big-endian, as in the certificate).
		/// </summary>
		public byte[] SerialNumber
		{
			get { return dafis.ToUnsigned(serialNumber.Value); }
		}

		public DateTime RevocationDate
		{
			get { return revocationDate.xgphn(); }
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
					return serialNumber = new dafis();
				case 1:
					return revocationDate = new zeyew();
				case 2:
					return extensions = new CertificateExtensionCollection();
			}
			return null;
		}

		void yxqtu.dgiwg(byte[] buffer, int offset, int count)
		{
		}

		void yxqtu.bzrvn()
		{
			if (serialNumber == null || revocationDate == null)
				throw new CryptographicException("Invalid revoked certificate entry.");
		}

		void yxqtu.tofpd(gxcsx writer)
		{
			if (extensions == null)
				writer.gftyv(qliey.xhsvy, new yxqtu[] { serialNumber, revocationDate });
			else
				writer.gftyv(qliey.xhsvy, new yxqtu[] { serialNumber, revocationDate, extensions });
		}
	}
}
