using System.Net;
using System.Net.Sockets;

namespace draralor
{
	/// <summary>
	/// Socket binding helper.
	/// </summary>
	internal static class siygw
	{
		/// <summary>
		/// Binds the socket to the given local address at a port the system picks.
		/// </summary>
		public static void oesjb(Socket socket, IPAddress address)
		{
			socket.Bind(new IPEndPoint(address, 0));
		}
	}
}
