using draralor;
using Rebex.Security.Cryptography;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// The extensions of a certificate or a certificate revocation list.
	/// </summary>
	public class CertificateExtensionCollection : CryptographicCollection<CertificateExtension>, yxqtu
	{
		public CertificateExtensionCollection() : base(qliey.xhsvy)
		{
		}

		yxqtu yxqtu.rxaer(qliey tag, bool isConstructed, int index)
		{
			var extension = new CertificateExtension();
			plotf.Add(extension);
			return extension;
		}
	}
}
