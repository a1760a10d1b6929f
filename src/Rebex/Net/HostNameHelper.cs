using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Readable name of the host name check pdnzi.kgwye.
	/// </summary>
	internal static class HostNameHelper
	{
		public static bool IsValidHostName(string hostName)
		{
			return pdnzi.kgwye(hostName);
		}
	}
}
