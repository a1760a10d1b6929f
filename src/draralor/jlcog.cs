namespace draralor
{
    /// <summary>
    /// The message-number ranges of RFC 4250 §4.1.2 that a receive call expects.
    /// </summary>
    internal enum jlcog
    {
        /// <summary>Key-exchange method specific messages (30 to 49).</summary>
        pburq,
        /// <summary>User authentication messages (50 to 79).</summary>
        UserAuthentication,
        /// <summary>Connection protocol messages (80 to 127).</summary>
        Connection,
    }
}
