namespace draralor
{
    /// <summary>
    /// A duplex channel: sends and receives bytes.
    /// </summary>
    internal interface eroju : eoyir, hmevj
    {
    }
}
