using System.Net;
using System.Net.Sockets;
using Rebex.Net;

namespace draralor
{
	/// <summary>
	/// A plain TCP <see cref="ISocket"/> over a <see cref="Socket"/>.
	/// </summary>
	internal class gktxy : ISocket
	{
		private readonly Socket socket;

		public gktxy(Socket socket)
		{
			this.socket = socket;
		}

		public Socket Socket
		{
			get { return socket; }
		}

		/// <summary>
		/// Send and receive timeout in milliseconds; 0 or -1 waits forever.
		/// </summary>
		public int Timeout
		{
			get { return socket.ReceiveTimeout; }
			set
			{
				socket.ReceiveTimeout = value;
				socket.SendTimeout = value;
			}
		}

		public bool Connected
		{
			get { return socket.Connected; }
		}

		public EndPoint LocalEndPoint
		{
			get { return socket.LocalEndPoint; }
		}

		public EndPoint RemoteEndPoint
		{
			get { return socket.RemoteEndPoint; }
		}

		public bool Poll(int microSeconds, SocketSelectMode mode)
		{
			return socket.Poll(microSeconds, (SelectMode)mode);
		}

		public void Connect(EndPoint remoteEP)
		{
			socket.Connect(remoteEP);
		}

		public void Connect(string serverName, int serverPort)
		{
			socket.Connect(serverName, serverPort);
		}

		public int Send(byte[] buffer, int offset, int count, SocketFlags socketFlags)
		{
			return socket.Send(buffer, offset, count, socketFlags);
		}

		public int Receive(byte[] buffer, int offset, int count, SocketFlags socketFlags)
		{
			return socket.Receive(buffer, offset, count, socketFlags);
		}

		public void Shutdown(SocketShutdown how)
		{
			socket.Shutdown(how);
		}

		public void Close()
		{
			socket.Close();
		}
	}
}
