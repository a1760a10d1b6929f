using System.Net.Sockets;

namespace draralor
{
    /// <summary>
    /// A channel that runs over a socket, and can hand it out.
    /// </summary>
    internal interface ryiwk
    {
        deqwe<Rebex.Net.ISocket> vjkia
        {
            get;
        }

        deqwe<Socket> ldtlf
        {
            get;
        }
    }
}
