using System;
using System.Text;

using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// Server reply that hands back an opaque handle for later requests on the same open file or
    /// directory.
    /// </summary>
    internal class bqlow : SftpPacket
    {
        /// <summary>
        /// Gets the response id.
        /// </summary>
        /// <value>
        /// The response id.
        /// </value>
        public uint ResponseId { get; private set; }

        /// <summary>
        /// Gets the handle.
        /// </summary>
        /// <value>The handle.</value>
        public byte[] duhwc { get; private set; }

        public bqlow(byte[] buffer, int offset, int count, Encoding encoding)
        {
            var stream = new mhwqh(buffer, offset, count, encoding);
            var messageType = stream.nrumc();

            if (messageType != SSH_FXP_HANDLE)
                throw new InvalidOperationException("Invalid message.");

            ResponseId = stream.zoxhg();
            // The handle is read as length-prefixed bytes and kept as is; it is only echoed back,
            // never interpreted.
            duhwc = stream.qgiif();
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "SSH_FXP_HANDLE ({0}, 0x{1})".cubxy(ResponseId, ToHexString(duhwc));
        }
    }
}
