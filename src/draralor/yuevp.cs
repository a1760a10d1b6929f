/*
 * Describes a file system's path rules (a primary and an alternate directory separator, a volume
 * separator, case sensitivity, the ythpq flag and a set of invalid characters) and applies them to
 * path strings. HasInvalidPathChars and IsPathRooted are used by lyxgp to validate both inputs and
 * to decide which one supplies the root of the combined path. lyxgp then splits into segments,
 * resolves ".", ".." and empty segments, and joins the result with uassu; vqkgh turns alternate
 * separators into uassu. Every setter is private, so all values stay as constructed.
 */
using System;
using System.Collections.Generic;

namespace draralor
{

    /// <summary>
    /// Describes the path features of a file system.
    /// </summary>
    internal class yuevp
    {
        /// <summary>
        /// Holds the caller's array itself, not a copy, and sgcbc returns that same array, so
        /// changing its elements changes what HasInvalidPathChars rejects.
        /// </summary>
        private readonly char[] _invalidPathChars;
        private char _directorySeparatorChar;
        private char _altDirectorySeparatorChar;
        private char _volumeSeparatorChar;
        private bool _caseSensitive;
        private bool _supportsFileSync;

        /// <summary>
        /// Initializes a new instance of the <see cref="yuevp"/> class with the specified parameters.
        /// </summary>
        public yuevp(
            char directorySeparatorChar,
            char altDirectorySeparatorChar,
            char volumeSeparatorChar,
            bool caseSensitive,
            bool supportsFileSync,
            char[] invalidPathChars)
        {
            uassu = directorySeparatorChar;
            bmfuu = altDirectorySeparatorChar;
            VolumeSeparatorChar = volumeSeparatorChar;
            CaseSensitive = caseSensitive;
            ythpq = supportsFileSync;
            _invalidPathChars = invalidPathChars;
        }

        public char uassu
        {
            get { return _directorySeparatorChar; }
            private set { _directorySeparatorChar = value; }
        }

        public char bmfuu
        {
            get { return _altDirectorySeparatorChar; }
            private set { _altDirectorySeparatorChar = value; }
        }

        public char VolumeSeparatorChar
        {
            get { return _volumeSeparatorChar; }
            private set { _volumeSeparatorChar = value; }
        }

        public bool CaseSensitive
        {
            get { return _caseSensitive; }
            private set { _caseSensitive = value; }
        }

        public bool ythpq
        {
            get { return _supportsFileSync; }
            private set { _supportsFileSync = value; }
        }

        public char[] sgcbc()
        {
            return _invalidPathChars;
        }

        public bool HasInvalidPathChars(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // A single invalid character anywhere in the string makes the result true.
            return path.IndexOfAny(_invalidPathChars) >= 0;
        }

        public bool IsPathRooted(string path)
        {
            if (path == null)
            {
                return false;
            }

            if (path.Length == 0)
            {
                return false;
            }

            // A leading primary or alternate separator makes a path rooted, e.g. "/a" when the
            // separators are '/' and '\\'.
            if (path[0] == this.uassu || path[0] == this.bmfuu)
            {
                return true;
            }

            // Any occurrence of the volume separator counts, not only one at a fixed position, so
            // with ':' both "C:\\a" and "a:b" are rooted; the test is skipped when the volume
            // separator equals a directory separator, since it would then mark every path that
            // contains a separator as rooted.
            if (this.VolumeSeparatorChar != uassu && VolumeSeparatorChar != bmfuu && path.IndexOf(this.VolumeSeparatorChar) >= 0)
            {
                return true;
            }

            return false;
        }

        public string lyxgp(string path, string relativePath)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            if (relativePath == null)
            {
                throw new ArgumentNullException("relativePath");
            }

            if (HasInvalidPathChars(path))
            {
                throw new pvqtw(hjvfm.recou, "Path contains invalid characters.");
            }

            if (HasInvalidPathChars(relativePath))
            {
                throw new pvqtw(hjvfm.recou, "Path contains invalid characters.");
            }

            char[] seps = new[] { this.uassu, this.bmfuu };
            List<string> names = new List<string>();
            bool hasServer = false;
            // A rooted relative path replaces path entirely: for "C:/a/b" the text before the
            // first separator, "C:", becomes the root segment, "a/b" is processed as the path, and
            // relativePath is set to null so it is not appended again.
            if (IsPathRooted(relativePath))
            {
                int index = relativePath.IndexOfAny(seps);
                // A rooted value with no separator at all, such as "C:", has no root segment to
                // split off and is rejected.
                if (index < 0)
                {
                    throw new pvqtw(hjvfm.recou, "Invalid relative path.");
                }

                string server = relativePath.Substring(0, index);
                path = relativePath.Substring(index + 1);
                relativePath = null;
                names.Add(server);
                hasServer = true;
            }
            else if (IsPathRooted(path))
            {
                // Only when relativePath is not rooted does path's own root apply, with
                // relativePath appended after it; a leading separator gives an empty root segment,
                // so "/x" with "y" yields "", "x", "y" and joins as "/x/y".
                int index = path.IndexOfAny(seps);
                if (index < 0)
                {
                    throw new pvqtw(hjvfm.recou);
                }

                string server = path.Substring(0, index);
                path = path.Substring(index + 1);
                names.Add(server);
                hasServer = true;
            }

            if (path.Length > 0)
            {
                // Split keeps empty strings for doubled or trailing separators, and the loop below
                // drops them, so "a//b/" ends up as "a", "b".
                names.AddRange(path.Split(seps));
            }

            if (relativePath != null && relativePath.Length > 0)
            {
                names.AddRange(relativePath.Split(seps));
            }

            int startAt = 0;
            if (hasServer)
            {
                startAt = 1;
            }

            // With a root, index 0 holds it and is never removed by "." or "..".
            for (int i = startAt; i < names.Count; i++)
            {
                string accessor = names[i];
                switch (accessor)
                {
                    case "":
                    case ".":
                        names.RemoveAt(i);
                        i--;
                        break;
                    case "..":
                        // ".." removes itself and the previous segment when there is one after the
                        // root, else it is simply dropped and never climbs above the root;
                        // e.g. names "C:", "a", "..", "b" becomes "C:", "b", and "a", "..", "b"
                        // becomes "b".
                        if (i > startAt)
                        {
                            names.RemoveRange(i - 1, 2);
                            // Stepping back two lets the loop's increment land on the segment that
                            // has moved into position i - 1.
                            i -= 2;
                        }
                        else
                        {
                            names.RemoveAt(i);
                            i--;
                        }

                        break;
                }
            }

            // All segments cancelled out, as for "a" combined with "..", so the result is the
            // empty string rather than a separator.
            if (names.Count == 0)
            {
                return "";
            }

            // A lone root gets an empty segment in front so that Join emits a separator; for path
            // "/" the names become "", "" and the result is "/".
            if (names.Count == 1)
            {
                if (hasServer)
                {
                    names.Insert(0, "");
                }
            }

            // Since Split used both separators, joining with uassu also turns every alternate
            // separator from the inputs into uassu.
            return string.Join(uassu.ToString(), names.ToArray());
        }

        public string vqkgh(string path)
        {
            char currentSeparatorChar = this.bmfuu;
            char newSeparatorChar = this.uassu;
            // When both separators are the same character there is nothing to replace and the
            // input is returned as it is.
            if (currentSeparatorChar != newSeparatorChar)
            {
                path = path.Replace(this.bmfuu, this.uassu);

            }

            return path;
        }
    }
}
