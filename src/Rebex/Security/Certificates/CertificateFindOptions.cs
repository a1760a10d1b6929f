using System;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Conditions for <see cref="CertificateStore.FindCertificates(CertificateFindOptions)"/>.
	/// </summary>
	[Flags]
	public enum CertificateFindOptions
	{
		None = 0,
		HasPrivateKey = 0x1,
		IsTimeValid = 0x2,
		ClientAuthentication = 0x4,
		IncludeSubordinateAuthorities = 0x8,
	}
}
