namespace Rebex
{
    /// <summary>
    /// Log levels. A writer logs the messages whose level is at least its own; lower levels are
    /// more verbose.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>Every message, including data dumps.</summary>
        Verbose = 10,
        /// <summary>Debugging messages.</summary>
        Debug = 20,
        /// <summary>Informational messages.</summary>
        Info = 30,
        /// <summary>Errors only.</summary>
        Error = 40,
        /// <summary>Nothing is logged.</summary>
        Off = 100,
    }
}
