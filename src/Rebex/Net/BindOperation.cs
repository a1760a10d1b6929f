using System.Net;
using System.Threading.Tasks;

namespace Rebex.Net
{
	/// <summary>
	/// A SOCKS BIND in progress: the endpoint it listens on, and the connection it accepts.
	/// </summary>
	internal class BindOperation
	{
		public BindOperation(Task<EndPoint> listenEndPoint, Task<HostConnection> connection)
		{
			this.ListenEndPoint = listenEndPoint;
			this.Connection = connection;
		}

		public Task<EndPoint> ListenEndPoint { get; private set; }

		public Task<HostConnection> Connection { get; private set; }
	}
}
