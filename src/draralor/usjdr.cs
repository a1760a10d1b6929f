namespace draralor
{
    /// <summary>
    /// SSH error codes: the disconnect reason codes of RFC 4253 §11.1 (1 to 15), and sukrq for any
    /// other code.
    /// </summary>
    internal enum usjdr
    {
        sukrq = 0,
        HostNotAllowedToConnect = 1,
        ProtocolError = 2,
        KeyExchangeFailed = 3,
        Reserved = 4,
        MacError = 5,
        tueqi = 6,
        ServiceNotAvailable = 7,
        ProtocolVersionNotSupported = 8,
        ggrrk = 9,
        ConnectionLost = 10,
        ByApplication = 11,
        TooManyConnections = 12,
        AuthCancelledByUser = 13,
        NoMoreAuthMethodsAvailable = 14,
        IllegalUserName = 15,
        hfsgo = tueqi,
        jshdu = ProtocolError,
    }
}
