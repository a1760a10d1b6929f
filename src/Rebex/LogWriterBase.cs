using System;
using System.Globalization;
using System.Text;

namespace Rebex
{
    /// <summary>
    /// Base of log writers that write each message as one line of text.
    /// </summary>
    public abstract class LogWriterBase : ILogWriter
    {
        /// <summary>The lowest level this writer logs.</summary>
        public LogLevel Level { get; set; }

        /// <summary>Writes one formatted line.</summary>
        protected abstract void WriteMessage(string message);

        public void Write(LogLevel level, Type objectType, int objectId, string area, string message)
        {
            if (level < Level)
                return;
            WriteMessage(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}({3}) {4}: {5}",
                DateTime.Now, level, objectType != null ? objectType.Name : null, objectId, area, message));
        }

        public void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
        {
            if (level < Level)
                return;
            StringBuilder text = new StringBuilder(message);
            for (int i = 0; i < length; i++)
                text.Append(i % 16 == 0 ? "\n " : " ").Append(buffer[offset + i].ToString("X2", CultureInfo.InvariantCulture));
            Write(level, objectType, objectId, area, text.ToString());
        }
    }
}
