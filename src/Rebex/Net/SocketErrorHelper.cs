using System.Net.Sockets;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Readable name of the socket error code helper pdnzi.xrzfi.
	/// </summary>
	internal static class SocketErrorHelper
	{
		public static int GetErrorCode(SocketException error)
		{
			return pdnzi.xrzfi(error);
		}
	}
}
