using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Settings of a <see cref="SocksServer"/>, read by each of its sessions.
	/// </summary>
	public class SocksServerConfiguration
	{
		/// <summary>
		/// Connects to the hosts clients ask for; BIND is off until <see cref="BindEnabled"/> is set.
		/// </summary>
		public SocksServerConfiguration()
		{
			this.CreateConnection = Connect;
			this.BindConnectionValidator = Listen;
		}

		/// <summary>Gets or sets the writer the server and its sessions log to.</summary>
		public ILogWriter Logger { get; set; }

		/// <summary>
		/// Gets or sets the check of a client's user name and password. When set, clients must log in
		/// (username/password method); when null, they connect without authentication.
		/// </summary>
		public CredentialsValidator UserCredentialsValidationCallback { get; set; }

		/// <summary>Gets or sets whether clients may use the BIND command.</summary>
		public bool BindEnabled { get; set; }

		internal BindValidator BindConnectionValidator { get; set; }

		internal ConnectionFactory CreateConnection { get; set; }

		private static async Task<HostConnection> Connect(EndPoint endPoint)
		{
			Socket socket = endPoint.AddressFamily == AddressFamily.Unspecified
				? new Socket(SocketType.Stream, ProtocolType.Tcp)
				: new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				await socket.ConnectAsync(endPoint).ConfigureAwait(false);
			}
			catch (SocketException)
			{
				// the session answers the client with a failure reply
				socket.Dispose();
				return null;
			}
			// a host name connects a dual-mode socket, which tells an IPv4 endpoint as IPv6
			IPEndPoint local = (IPEndPoint)socket.LocalEndPoint;
			if (local.Address.IsIPv4MappedToIPv6)
				local = new IPEndPoint(local.Address.MapToIPv4(), local.Port);
			return new HostConnection(new nypdx(socket), local, socket.RemoteEndPoint);
		}

		/// <summary>
		/// Listens on a free port of every IPv4 address for the one connection the client waits for.
		/// </summary>
		private static BindOperation Listen(EndPoint destination, CancellationToken cancellationToken)
		{
			Socket listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			listener.Bind(new IPEndPoint(IPAddress.Any, 0));
			listener.Listen(1);
			return new BindOperation(Task.FromResult(listener.LocalEndPoint), Accept(listener, cancellationToken));
		}

		private static async Task<HostConnection> Accept(Socket listener, CancellationToken cancellationToken)
		{
			try
			{
				Socket socket = await listener.AcceptAsync(cancellationToken).ConfigureAwait(false);
				return new HostConnection(new nypdx(socket), socket.LocalEndPoint, socket.RemoteEndPoint);
			}
			finally
			{
				listener.Dispose();
			}
		}
	}
}
