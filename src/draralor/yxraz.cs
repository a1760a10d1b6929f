using System;
using System.Linq;
using System.Reflection;

namespace draralor
{
    /// <summary>
    /// Specifies well-known <b>MethodInfo</b> members of types from Rebex FTP for .NET.
    /// </summary>
    internal sealed class yxraz
    {
        /// <summary>
        /// Private constructor so the class is never instantiated; it only holds static handles,
        /// resolved once when the type is first used.
        /// </summary>
        yxraz() { }

        /// <summary>
        /// <b>MethodInfo</b> of FTP GetResponse() method.
        /// </summary>
        public static readonly MethodInfo twonq
            = typeof(Rebex.Net.FtpWebRequest).GetMethod("GetResponse", Type.EmptyTypes);

        /// <summary>
        /// <b>MethodInfo</b> of FTP GetRequestStream() method.
        /// </summary>
        public static readonly MethodInfo uczkf
            = typeof(Rebex.Net.FtpWebRequest).GetMethod("GetRequestStream", Type.EmptyTypes);
    }
}
