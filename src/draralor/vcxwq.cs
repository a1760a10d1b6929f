using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace draralor
{
    /// <summary>
    /// Argument checks, path characters and small platform helpers.
    /// </summary>
    internal static class vcxwq
    {
        /// <summary>The drive letter separator (C:).</summary>
        public const char yvvna = ':';

        /// <summary>Platform lacks: Assembly.GetCallingAssembly (drptj); socket buffer sizes and file enumeration (ebuir). Neither on .NET.</summary>
        public static readonly bool drptj = false, ebuir = false;

        /// <summary>CNG (Windows) key algorithms are available.</summary>
        public static readonly bool qnkoy = OperatingSystem.IsWindows(), vcsht = OperatingSystem.IsWindows();

        /// <summary>An old CNG without brainpool curves; never on .NET.</summary>
        public static readonly bool hfvru = false;

        /// <summary>Remote path separators.</summary>
        public static readonly char[] pkwfg = new char[] { '/' };

        /// <summary>Local path separators.</summary>
        public static readonly char[] qygyj = new char[] { '/', '\\' };

        /// <summary>Wildcard characters.</summary>
        public static readonly char[] fgylx = new char[] { '*', '?' };

        /// <summary>Prepares the platform for the sessions; .NET needs nothing more.</summary>
        public static void ftdta()
        {
        }

        public static void gptxd(object value, string paramName)
        {
            if (value == null)
                throw new ArgumentNullException(paramName);
        }

        public static void etyjn<T>(ArraySegment<T> value, string paramName)
        {
            if (value.Array == null)
                throw new ArgumentNullException(paramName);
        }

        public static void qdupn(string value, string paramName)
        {
            if (value == null)
                throw new ArgumentNullException(paramName);
            if (value.Length == 0)
                throw new ArgumentException("Argument cannot be empty.", paramName);
        }

        public static void gzahg(int port, string paramName)
        {
            if (port < 1 || port > 65535)
                throw zjdis.cpbwk(paramName, port, "Argument is out of range of valid values.");
        }

        /// <summary>Checks that offset and count select a range of the buffer.</summary>
        public static void tsqes(Array buffer, int offset, int count)
        {
            xlkrw(buffer, "buffer", offset, "offset", count, "count");
        }

        public static void xlkrw(Array buffer, string bufferName, int offset, string offsetName, int count, string countName)
        {
            if (buffer == null)
                throw new ArgumentNullException(bufferName);
            if (offset < 0 || offset > buffer.Length)
                throw zjdis.cpbwk(offsetName, offset, "Argument is out of range of valid values.");
            if (count < 0 || count > buffer.Length - offset)
                throw zjdis.cpbwk(countName, count, "Argument is out of range of valid values.");
        }

        /// <summary>Characters a local path cannot hold.</summary>
        public static char[] ytoun()
        {
            return Path.GetInvalidPathChars();
        }

        /// <summary>Characters a file name cannot hold on any common file system.</summary>
        public static char[] piagq()
        {
            return new char[]
            {
                '"', '<', '>', '|', '\0', '\x1', '\x2', '\x3', '\x4', '\x5', '\x6', '\x7', '\x8', '\x9', '\xA', '\xB', '\xC', '\xD',
                '\xE', '\xF', '\x10', '\x11', '\x12', '\x13', '\x14', '\x15', '\x16', '\x17', '\x18', '\x19', '\x1A', '\x1B', '\x1C',
                '\x1D', '\x1E', '\x1F', ':', '*', '?', '\\', '/'
            };
        }

        /// <summary>The regex for a wildcard pattern; win32 matches case-insensitively.</summary>
        public static Regex vrwig(string pattern, bool win32)
        {
            string rx = "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return new Regex(rx, win32 ? RegexOptions.IgnoreCase | RegexOptions.CultureInvariant : RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// Normalizes a path: splits it at the separators, drops empty and "." parts, and (with
        /// resolveDots) lets ".." remove the part before it. The result uses the first separator;
        /// it is absolute when the path starts with a separator or keepRelative is false.
        /// </summary>
        public static string qbdsy(string path, char[] separators, bool resolveDots, bool keepRelative)
        {
            bool absolute = path.Length > 0 && Array.IndexOf(separators, path[0]) >= 0 || !keepRelative;
            var parts = new System.Collections.Generic.List<string>();
            foreach (string part in path.Split(separators, StringSplitOptions.RemoveEmptyEntries))
            {
                if (part == ".")
                    continue;
                if (resolveDots && part == "..")
                {
                    if (parts.Count > 0 && parts[parts.Count - 1] != "..")
                    {
                        parts.RemoveAt(parts.Count - 1);
                        continue;
                    }
                    if (absolute)
                        continue;
                }
                parts.Add(part);
            }
            string separator = separators[0].ToString();
            string joined = string.Join(separator, parts);
            return absolute ? separator + joined : joined.Length == 0 ? "." : joined;
        }

        /// <summary>Joins a relative path to the base directory and normalizes the result.</summary>
        public static string nfbyb(string path, string baseDirectory, char[] separators, bool resolveDots, bool keepRelative)
        {
            return qbdsy(baseDirectory + separators[0] + path, separators, resolveDots, keepRelative);
        }

        /// <summary>The version of the assembly that holds the type.</summary>
        public static Version qemqu(Type type)
        {
            return type.Assembly.GetName().Version;
        }

        public static bool nyjpd(string value, out int result)
        {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>Runs the action once after the delay; an exception it throws goes to the error action.</summary>
        public static void wuajg(Action action, Action<Exception> error, int milliseconds)
        {
            Timer timer = null;
            timer = new Timer(state =>
            {
                timer.Dispose();
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    error(ex);
                }
            }, null, Timeout.Infinite, Timeout.Infinite);
            timer.Change(milliseconds, Timeout.Infinite);
        }
    }
}
