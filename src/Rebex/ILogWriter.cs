using System;

namespace Rebex
{
    /// <summary>
    /// Receives the log messages of a session.
    /// </summary>
    public interface ILogWriter
    {
        /// <summary>The lowest level this writer logs.</summary>
        LogLevel Level { get; set; }

        /// <summary>Writes a message from the object of the given type and id.</summary>
        void Write(LogLevel level, Type objectType, int objectId, string area, string message);

        /// <summary>Writes a message followed by the given bytes.</summary>
        void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length);
    }
}
