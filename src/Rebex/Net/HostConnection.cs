using System.Net;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// A connection of a SOCKS server session to a host: the channel and both endpoints.
	/// </summary>
	internal class HostConnection
	{
		public HostConnection(eroju channel, EndPoint localEndPoint, EndPoint remoteEndPoint)
		{
			this.Channel = channel;
			this.LocalEndPoint = localEndPoint;
			this.RemoteEndPoint = remoteEndPoint;
		}

		public eroju Channel { get; private set; }

		public EndPoint LocalEndPoint { get; private set; }

		public EndPoint RemoteEndPoint { get; private set; }
	}
}
