using System;

namespace draralor
{
    /// <summary>
    /// How a lazily created channel behaves on close.
    /// </summary>
    [Flags]
    internal enum mgqpo
    {
        /// <summary>A channel that was never created is not created to be closed.</summary>
        ktigy = 0,
        /// <summary>Closing or disposing creates the channel first, so that it is closed.</summary>
        nabbg = 1,
    }
}
