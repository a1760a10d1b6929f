using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Readable name of the host name check pdnzi.kgwye.
	/// </summary>
	internal static class HostUtil
	{
		public static bool IsValidHost(string hostName)
		{
			return pdnzi.kgwye(hostName);
		}
	}
}
