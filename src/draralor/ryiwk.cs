using System.Net.Sockets;
using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// A channel that runs over a socket, and can hand it out.
    /// </summary>
    internal interface ryiwk
    {
        deqwe<ISocket> vjkia { get; }

        deqwe<Socket> ldtlf { get; }
    }
}
