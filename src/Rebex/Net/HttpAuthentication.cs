using Rebex.IO;

namespace Rebex.Net
{

    /// <summary>
    /// Flags, so any combination of schemes can be allowed at once. Any is the union of the five
    /// scheme bits: 0x01 | 0x02 | 0x04 | 0x08 | 0x10 = 0x1f. A new scheme needs a new bit and an
    /// updated Any.
    /// </summary>
    [System.Flags]
    internal enum HttpAuthentication
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Basic.
        /// </summary>
        Basic = 0x01,
        /// <summary>
        /// Digest.
        /// </summary>
        Digest = 0x02,
        /// <summary>
        /// Ntlm.
        /// </summary>
        Ntlm = 0x04,
        /// <summary>
        /// Kerberos.
        /// </summary>
        Kerberos = 0x08,
        /// <summary>
        /// Negotiate.
        /// </summary>
        Negotiate = 0x10,
        /// <summary>
        /// Any (Basic | Digest | Ntlm | Kerberos | Negotiate).
        /// </summary>
        Any = 0x1f,
    }
}
