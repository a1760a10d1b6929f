namespace draralor
{
    /// <summary>
    /// Declared out of numeric order; RenegotiationInfo is 65281 and ServerName is 0, so do not
    /// rely on declaration order.
    /// </summary>
    internal enum xfgef : int
    {
        SupportedGroups = 10,

        pupzx = 11,

        ppjjj = 13,

        nkpsj = 65281,

        ApplicationLayerProtocolNegotiation = 16,

        ExtendedMasterSecret = 23,

        SupportedVersions = 43,

        ServerName = 0
    }
}
