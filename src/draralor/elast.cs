namespace draralor
{
    /// <summary>
    /// The state of a codec.
    /// </summary>
    internal enum elast
    {
        /// <summary>Needs more input.</summary>
        gnblk,
        /// <summary>Has output waiting.</summary>
        ampam,
        /// <summary>The stream has ended.</summary>
        njmll,
    }
}
