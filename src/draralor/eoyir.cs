using System;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// The sending side of a channel.
    /// </summary>
    internal interface eoyir : unnqi, IDisposable, dsoxq
    {
        /// <summary>Sends some of the bytes; the task gives how many were sent.</summary>
        Task<int> yvkux(ArraySegment<byte> buffer);
        /// <summary>Shuts down the sending side.</summary>
        Task vuqgd();
    }
}
