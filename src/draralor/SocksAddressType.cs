namespace draralor
{
    internal enum SocksAddressType : byte
    {
        /// <summary>
        /// The value 2 is unused, so a byte equal to 2 casts to an undefined member and has to be
        /// rejected explicitly.
        /// </summary>
        IPv4 = 1,
        DomainName = 3,
        IPv6 = 4,
    }
}
