using System.Net;
using System.Threading;

namespace Rebex.Net
{
	/// <summary>
	/// Starts the listening of a SOCKS BIND request for the given endpoint; null refuses the request.
	/// </summary>
	internal delegate BindOperation BindValidator(EndPoint destination, CancellationToken cancellationToken);
}
