namespace draralor
{
    /// <summary>
    /// ChaCha20 variants: cywyf is RFC 8439's (32-bit block counter, 96-bit nonce).
    /// </summary>
    internal enum dshes
    {
        cywyf,
    }
}
