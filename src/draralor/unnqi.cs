using System;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// One direction of a channel: it can be shut down, closed and disposed.
    /// </summary>
    internal interface unnqi : IDisposable, dsoxq
    {
        /// <summary>Shuts down the sending side.</summary>
        Task vuqgd();
    }
}
