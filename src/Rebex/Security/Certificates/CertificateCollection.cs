using System.Collections.ObjectModel;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// A collection of certificates.
	/// </summary>
	public class CertificateCollection : Collection<Certificate>
	{
	}
}
