using System;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Options of certificate chain validation.
	/// </summary>
	[Flags]
	public enum ValidationOptions
	{
		None = 0,
		IgnoreTimeNotValid = 0x1,
		AllowUnknownCa = 0x2,
		IgnoreRevocationStatusUnknown = 0x4,
		SkipRevocationCheck = 0x8,
		IgnoreWrongUsage = 0x10,
		IgnoreCnNotMatch = 0x20,
	}
}
