using System;

namespace draralor
{
    /// <summary>
    /// One direction of a channel (the base of eoyir and hmevj): it can be closed and disposed.
    /// </summary>
    internal interface unnqi : IDisposable, dsoxq
    {
    }
}
