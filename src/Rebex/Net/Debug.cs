using System;

namespace Rebex.Net
{
	/// <summary>
	/// Creates the exceptions that argument checks throw.
	/// </summary>
	internal static class Debug
	{
		/// <summary>
		/// Creates an exception of type T from the parameter name, its value and the message, as
		/// ArgumentOutOfRangeException takes them.
		/// </summary>
		public static T Exception<T>(string paramName, object actualValue, string message) where T : Exception
		{
			return (T)Activator.CreateInstance(typeof(T), paramName, actualValue, message);
		}
	}
}
