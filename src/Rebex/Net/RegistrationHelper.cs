using System.Reflection;
using System.Runtime.CompilerServices;

namespace Rebex.Net
{
	/// <summary>
	/// Finds the assembly that a registration check is made for.
	/// </summary>
	internal static class RegistrationHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Assembly GetCaller()
		{
			return Assembly.GetCallingAssembly();
		}
	}
}
