using System;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Readable names of shared helpers (zjdis, vcxwq) used by the FTP classes.
	/// </summary>
	internal static class Tools
	{
		public static ArgumentOutOfRangeException CreateArgOutOfRangeException(string paramName, object actualValue, string message)
		{
			return zjdis.cpbwk(paramName, actualValue, message);
		}

		public static Version GetComponentVersion(Type type)
		{
			return vcxwq.qemqu(type);
		}
	}
}
