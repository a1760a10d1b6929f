using System;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Problems found when validating a certificate chain.
	/// </summary>
	[Flags]
	public enum ValidationStatus : long
	{
		Ok = 0,
		TimeNotValid = 0x1,
		Revoked = 0x4,
		SignatureNotValid = 0x8,
		UsageNotValid = 0x10,
		RootNotTrusted = 0x20,
		RevocationStatusUnknown = 0x40,
		ChainNotValid = 0x80,
		NameMismatch = 0x100,
		UnknownCa = 0x10000,
	}
}
