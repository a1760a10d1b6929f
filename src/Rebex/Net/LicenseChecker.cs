using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Tells which products are licensed. No licence key exists, so none is.
	/// </summary>
	internal static class LicenseChecker
	{
		public static kuoxf GetLicensedProducts()
		{
			return default(kuoxf);
		}
	}
}
