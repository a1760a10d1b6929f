using System;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// The receiving side of a channel.
    /// </summary>
    internal interface hmevj : unnqi, IDisposable, dsoxq
    {
        /// <summary>Receives bytes into the buffer; the task gives how many (0 at the end of the stream).</summary>
        Task<int> cfpiw(ArraySegment<byte> buffer);
    }
}
