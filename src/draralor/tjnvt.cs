using System;

namespace draralor
{
    /// <summary>
    /// Utility extensions for ILogWriter.
    /// </summary>
    static class tjnvt
    {
        /// <summary>
        /// Returns true when given log level is enabled for logging.
        /// </summary>
        public static bool mfqle(this vujbm writer, Rebex.LogLevel level)
        {
            // Lower numeric levels are more verbose. A level is enabled when the writer's level is
            // no higher than it.
            return (int)writer.Level <= (int)level;
        }

        /// <summary>
        /// Writes the data if log level is enabled.
        /// </summary>
        public static void zrwmq(this vujbm writer, Rebex.LogLevel level, string area, string message, params object[] args)
        {
            // Formatting happens only when the level is enabled.
            if ((int)writer.Level <= (int)level)
                writer.dzmko(level, area, licmh.cubxy(message, args));
        }

        /// <summary>
        /// Writes the data if log level is enabled.
        /// </summary>
        public static void mvetl(this vujbm writer, Rebex.LogLevel level, string area, Func<string> messageFactory)
        {
            // The factory runs only when the level is enabled, so building the message costs
            // nothing otherwise.
            if ((int)writer.Level <= (int)level)
                writer.dzmko(level, area, messageFactory());
        }

        /// <summary>
        /// Writes the data if log level is enabled.
        /// </summary>
        public static void jjkmj(this vujbm writer, Rebex.LogLevel level, string area, string message, dzieq<byte> data)
        {
            if ((int)writer.Level <= (int)level)
                writer.meykt(level, area, message, data.uwori, data.ymzvh, data.pgxxk);
        }

        /// <summary>
        /// Writes the data and the exception if log level is enabled.
        /// </summary>
        public static void ubaoc(this vujbm writer, Rebex.LogLevel level, string area, string message, Exception error)
        {
            // The message and the exception are joined with a single space, in that order.
            if ((int)writer.Level <= (int)level)
                writer.dzmko(level, area, licmh.cubxy("{0} {1}", new object[] { message, error }));
        }
    }
}
