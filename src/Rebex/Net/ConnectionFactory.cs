using System.Net;
using System.Threading.Tasks;

namespace Rebex.Net
{
	/// <summary>
	/// Connects a SOCKS server session to the host a client asked for; null when the host cannot be reached.
	/// </summary>
	internal delegate Task<HostConnection> ConnectionFactory(EndPoint endPoint);
}
