using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex.Net;

namespace draralor
{
	/// <summary>
	/// The connection engine behind a <see cref="ProxySocket"/>: it connects to the target (directly or
	/// through a proxy), listens for and accepts one incoming connection, and holds the TCP socket it got.
	/// </summary>
	internal abstract class eufnu
	{
		/// <summary>Guards the listening socket of subclasses.</summary>
		protected readonly object hvvua = new object();

		/// <summary>Receive buffer size; null keeps the system default.</summary>
		internal int? lncox;

		/// <summary>Send buffer size; null keeps the system default.</summary>
		internal int? rkchp;

		/// <summary>Timeout in milliseconds; 0 or -1 waits forever.</summary>
		internal int oddqt;

		/// <summary>The connected TCP socket, or null.</summary>
		internal gktxy gzmpm;

		/// <summary>
		/// Connects to the specified remote endpoint and returns the endpoint reached.
		/// </summary>
		public abstract EndPoint lkzsw(EndPoint remoteEP);

		/// <summary>
		/// Begins listening for one incoming connection and returns the endpoint the peer must connect to.
		/// </summary>
		public abstract EndPoint mvwxy(ProxySocket socket);

		/// <summary>
		/// Waits for the incoming connection and returns the endpoint it came from.
		/// </summary>
		public abstract EndPoint nunns();

		/// <summary>
		/// Closes the connection.
		/// </summary>
		public virtual void tsxrs()
		{
			gktxy socket = gzmpm;
			if (socket != null)
				socket.Close();
		}

		/// <summary>
		/// Opens a TCP connection to the endpoint; it becomes <see cref="gzmpm"/>.
		/// </summary>
		protected void sqjse(IPEndPoint endPoint)
		{
			Socket socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				if (lncox != null)
					socket.ReceiveBufferSize = lncox.Value;
				if (rkchp != null)
					socket.SendBufferSize = rkchp.Value;
				socket.SendTimeout = oddqt;
				socket.ReceiveTimeout = oddqt;
				socket.NoDelay = true;
				if (oddqt > 0)
				{
					Task connecting = socket.ConnectAsync(endPoint);
					if (!((IAsyncResult)connecting).AsyncWaitHandle.WaitOne(oddqt))
						throw new ProxySocketException(SocketMessages.ConnectionTimedOut, ProxySocketExceptionStatus.Timeout);
					connecting.GetAwaiter().GetResult();
				}
				else
				{
					socket.Connect(endPoint);
				}
			}
			catch (SocketException e)
			{
				socket.Close();
				throw new ProxySocketException(e.Message, ProxySocketExceptionStatus.ConnectFailure, e);
			}
			catch
			{
				socket.Close();
				throw;
			}
			gzmpm = new gktxy(socket);
		}

		/// <summary>
		/// Resolves the host name; a failure is reported with the given status.
		/// </summary>
		protected IPEndPoint wqprc(string host, int port, ProxySocketExceptionStatus status)
		{
			IPEndPoint endPoint = pdnzi.xpunt(host, port);
			if (endPoint != null)
				return endPoint;
			try
			{
				IPAddress[] addresses = pdnzi.zpdhs(host).AddressList;
				foreach (IPAddress address in addresses)
				{
					if (address.AddressFamily == AddressFamily.InterNetwork)
						return new IPEndPoint(address, port);
				}
				if (addresses.Length > 0)
					return new IPEndPoint(addresses[0], port);
			}
			catch (SocketException e)
			{
				throw new ProxySocketException(SocketMessages.UnableToResolveHostname, status, e);
			}
			throw new ProxySocketException(SocketMessages.UnableToResolveHostname, status);
		}

		/// <summary>
		/// Takes the accepted connection as <see cref="gzmpm"/>.
		/// </summary>
		protected void yknwu(gktxy socket)
		{
			gzmpm = socket;
		}
	}
}
