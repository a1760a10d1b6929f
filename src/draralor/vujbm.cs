using Rebex;

namespace draralor
{
    /// <summary>
    /// Internal log writer: the level and the write methods the code logs through.
    /// </summary>
    internal interface vujbm
    {
        LogLevel Level { get; }

        /// <summary>Writes a message.</summary>
        void dzmko(LogLevel level, string area, string message);

        /// <summary>Writes a message followed by the given bytes.</summary>
        void meykt(LogLevel level, string area, string message, byte[] buffer, int offset, int length);
    }
}
