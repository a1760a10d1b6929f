namespace draralor
{
    /// <summary>
    /// The kind of a TLS 1.3 error, as reported by the exceptions (ErrorKind).
    /// </summary>
    internal enum chlxb
    {
        /// <summary>A protocol error (Tls13Exception).</summary>
        kqmlp,
        /// <summary>An illegal parameter.</summary>
        zfcui,
        /// <summary>The peer requires a lower TLS version.</summary>
        rrjlt,
        /// <summary>A message that cannot be decoded (iqeyd).</summary>
        mqgzh,
        /// <summary>The channel is closed (Tls13ChannelClosedException).</summary>
        iqwer,
    }
}
