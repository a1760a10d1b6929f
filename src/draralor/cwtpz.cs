using System;
using System.Net;
using System.Net.Sockets;

namespace draralor
{
	/// <summary>
	/// <see cref="T:System.Net.Sockets.Socket" />-based server socket implementation.
	/// </summary>
	class cwtpz : eufnu
	{
		private Socket listeningSocket;

		/// <summary>
		/// Connects to the specified remote endpoint.
		/// </summary>
		/// <param name="remoteEP">The target remote endpoint.</param>
		/// <returns>The remote endpoint of the established connection.</returns>
		/// <exception cref="T:Rebex.Net.ProxySocketException">The endpoint is not supported or its host name could not be resolved.</exception>
		public override EndPoint lkzsw(EndPoint remoteEP)
		{
			// maximize compatibility - connect by default directly to requested target
			IPEndPoint ipEndPoint = remoteEP as IPEndPoint;
			if (ipEndPoint == null)
			{
				DnsEndPoint dnsEndPoint = remoteEP as DnsEndPoint;
				if (dnsEndPoint == null)
				{
					throw new Rebex.Net.ProxySocketException("Unsupported endpoint.", Rebex.Net.ProxySocketExceptionStatus.UnclassifiableError);
				}
				// Host names are resolved here; a lookup failure is reported with
				// NameResolutionFailure status.
				ipEndPoint = wqprc(dnsEndPoint.Host, dnsEndPoint.Port, Rebex.Net.ProxySocketExceptionStatus.NameResolutionFailure);
			}
			sqjse(ipEndPoint);
			return gzmpm.RemoteEndPoint;
		}

		/// <summary>
		/// Begins listening for incoming requests.
		/// </summary>
		/// <param name="socket">The socket whose local endpoint is used as the listening address.</param>
		/// <returns>The local endpoint the server listens on.</returns>
		public override EndPoint mvwxy(Rebex.Net.ProxySocket socket)
		{
			// maximize compatibility - bind by default directly to requested source
			IPEndPoint localEndPoint = (IPEndPoint)socket.LocalEndPoint;
			// The field is assigned under the same lock that nunns and tsxrs use to take it.
			lock (hvvua)
			{
				listeningSocket = new Socket(localEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			}
			// Buffer sizes are applied only when set; a null value keeps the system default.
			if (!vcxwq.ebuir)
			{
				int? num = lncox;
				if (num != null)
				{
					listeningSocket.ReceiveBufferSize = lncox.Value;
				}
				num = rkchp;
				if (num != null)
				{
					listeningSocket.SendBufferSize = rkchp.Value;
				}
			}

			// bind...
			listeningSocket.SendTimeout = oddqt;
			listeningSocket.ReceiveTimeout = oddqt;
			listeningSocket.NoDelay = true;
			// The listener binds to the address of the given socket's local endpoint, not to its
			// port.
			siygw.oesjb(listeningSocket, localEndPoint.Address);
			// A backlog of 0 is used because only one pending connection is ever accepted.
			listeningSocket.Listen(0);

			return (IPEndPoint)listeningSocket.LocalEndPoint;
		}

		/// <summary>
		/// Waits for incoming request.
		/// </summary>
		/// <returns>EndPoint where requests have originated from.</returns>
		/// <exception cref="InvalidOperationException">Operation is not allowed in the current state.</exception>
		public override EndPoint nunns()
		{
			Socket socket;
			// Take the listener and clear the field under the lock, so a concurrent close or a
			// second accept finds null and cannot use the same socket.
			lock (hvvua)
			{
				socket = listeningSocket;
				listeningSocket = null;
			}

			if (socket == null)
			{
				throw new InvalidOperationException("Operation is not allowed in the current state.");
			}
			Socket socket2 = socket.Accept();
			// Only one connection is accepted; the listener is closed right after, so later calls
			// throw InvalidOperationException.
			socket.Close();
			gktxy acceptedSocket = new gktxy(socket2);
			yknwu(acceptedSocket);
			return socket2.RemoteEndPoint;
		}

		/// <summary>
		/// Closes the server.
		/// </summary>
		public override void tsxrs()
		{
			// Base cleanup runs first; the listener, if still pending, is closed afterwards.
			base.tsxrs();
			Socket socket;
			lock (hvvua)
			{
				socket = listeningSocket;
				listeningSocket = null;
			}
			if (socket != null)
			{
				socket.Close();
			}
		}
	}
}
