using System;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Readable name of the exception factory zjdis.
	/// </summary>
	internal static class ExceptionFactory
	{
		public static ArgumentOutOfRangeException CreateArgumentOutOfRange(string paramName, object actualValue, string message)
		{
			return zjdis.cpbwk(paramName, actualValue, message);
		}

		public static ArgumentOutOfRangeException CreateArgumentOutOfRangeException(string paramName, object actualValue, string message)
		{
			return zjdis.cpbwk(paramName, actualValue, message);
		}
	}
}
