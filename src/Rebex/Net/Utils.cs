using System;

namespace Rebex.Net
{
	/// <summary>
	/// Argument checks of the settings classes.
	/// </summary>
	internal static class Utils
	{
		/// <summary>
		/// Throws ArgumentOutOfRangeException when value is no member of enumType.
		/// </summary>
		public static void CheckEnumArgument(Type enumType, object value, string paramName)
		{
			if (!Enum.IsDefined(enumType, value))
				throw draralor.zjdis.cpbwk(paramName, value, "Argument is out of range of valid values.");
		}
	}
}
