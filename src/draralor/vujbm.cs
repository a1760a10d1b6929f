namespace draralor
{
    /// <summary>
    /// Internal log writer: the level and the write methods the code logs through.
    /// </summary>
    internal interface vujbm
    {
        Rebex.LogLevel Level
        {
            get;
        }

        void dzmko(Rebex.LogLevel level, string source, string message);
        void meykt(Rebex.LogLevel level, string source, string message, byte[] buffer, int index, int count);
    }
}
