/*
 * Checks a path string against a TraversalMode and throws ArgumentException, tagged with the
 * caller's parameter name, when the two don't fit. Both public overloads go to CheckPath: the
 * first supplies vcxwq.qygyj as the separator set, and the second passes on the caller's own. A
 * wildcard from vcxwq.fgylx is rejected when it sits before the index licmh.uuzpf returns for the
 * separators. The two MatchFiles modes also require the path's ending to name a directory
 * outright.
 */
using Rebex;
using Rebex.IO;
using System;

namespace draralor
{
    internal static class PathValidator
    {
        public static void ValidatePath(string path, TraversalMode mode, string paramName)
        {
            PathValidator.CheckPath(path, mode, vcxwq.qygyj, paramName);
        }

        public static void ValidatePath(string path, TraversalMode mode, char[] separators, string paramName)
        {
            PathValidator.CheckPath(path, mode, separators, paramName);
        }

        private static void CheckPath(string path, TraversalMode mode, char[] separators, string paramName)
        {
            // Null or empty paths return at once, so neither check runs for them.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            int wildcardIndex = path.IndexOfAny(vcxwq.fgylx);
            if (wildcardIndex >= 0)
            {
                int separatorIndex = licmh.uuzpf(path, separators);
                // A negative separator index can never exceed a non-negative wildcard index, so in
                // that case nothing is thrown.
                if (wildcardIndex < separatorIndex)
                {
                    throw new ArgumentException("Illegal use of wildcards in path.", paramName);
                }
            }
            // The accepted endings are a separator, ".", "..", a separator then ".", or a
            // separator then "..". With '/' as the separator, "a/", "a/." and "a/.." pass, while
            // "a", "a.." and "..." throw.
            if (mode == TraversalMode.MatchFilesDeep || mode == TraversalMode.MatchFilesShallow)
            {
                bool flag = false;
                int index = path.Length - 1;
                if (PathValidator.Contains<char>(separators, path[index]))
                {
                    flag = true;
                }
                else if (path[index] == '.')
                {
                    index--;
                    // The switch goes by length, not index, so the default branch only runs when
                    // the length is at least 3, and index - 1 stays in range.
                    switch (path.Length)
                    {
                        case 1:
                            flag = true;
                            break;
                        case 2:
                            if (path[index] == '.' || PathValidator.Contains<char>(separators, path[index]))
                            {
                                flag = true;
                            }
                            break;
                        default:
                            if (PathValidator.Contains<char>(separators, path[index]) || (path[index] == '.' && PathValidator.Contains<char>(separators, path[index - 1])))
                            {
                                flag = true;
                            }
                            break;
                    }
                }
                if (!flag)
                {
                    throw new ArgumentException("Ambiguous usage of path and mode.", paramName);
                }
            }
        }

        /// <summary>
        /// Linear search that uses the element type's default equality.
        /// </summary>
        private static bool Contains<T>(T[] array, T value)
        {
            return Array.IndexOf<T>(array, value) >= 0;
        }
    }
}
