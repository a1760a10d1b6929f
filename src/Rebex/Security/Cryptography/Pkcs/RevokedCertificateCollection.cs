/*
 * Collects revoked-certificate entries while parsing: for each child element the reader reports, a
 * new RevokedCertificate is appended to the list and returned to be filled.
 */
using System.Diagnostics.CodeAnalysis;
using Rebex.IO;
using draralor;

namespace Rebex.Security.Cryptography.Pkcs
{
	public class RevokedCertificateCollection : CryptographicCollection<RevokedCertificate>, yxqtu
	{
		yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)
		{
			RevokedCertificate revokedCertificate = new RevokedCertificate();
			this.plotf.Add(revokedCertificate);
			return revokedCertificate;
		}

		public RevokedCertificateCollection() : base(qliey.xhsvy)
		{
		}
	}
}
