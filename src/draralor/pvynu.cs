namespace draralor
{
    /// <summary>
    /// Read readiness of a socket, asked without a select mode.
    /// </summary>
    internal interface pvynu
    {
        /// <summary>
        /// True when data can be read within the microseconds given (-1 waits without limit).
        /// </summary>
        bool eobju(int microSeconds);
    }
}
