using System;

namespace draralor
{
    /// <summary>
    /// A scope that does nothing when disposed.
    /// </summary>
    internal struct ipnuz : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
