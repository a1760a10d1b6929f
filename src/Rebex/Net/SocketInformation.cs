/*
 * Exposes the local and remote endpoints of a wrapped ISocket, reading them from the socket on
 * every access.
 */
using System.Net;

namespace Rebex.Net
{
    public class SocketInformation
    {
        private readonly ISocket socket;

        public EndPoint LocalEndPoint => socket.LocalEndPoint;

        public EndPoint RemoteEndPoint => socket.RemoteEndPoint;

        public SocketInformation(ISocket socket)
        {
            this.socket = socket;
        }
    }
}
