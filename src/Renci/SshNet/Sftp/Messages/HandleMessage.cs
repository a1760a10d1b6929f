using System;
using System.Text;

using Renci.SshNet.Common;

namespace Renci.SshNet.Sftp.Messages
{
    /// <summary>
    /// Server reply that hands back an opaque handle for later requests on the same open file or
    /// directory.
    /// </summary>
    internal class HandleMessage : SftpMessage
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
        public byte[] Handle { get; private set; }

        public HandleMessage(byte[] buffer, int offset, int count, Encoding encoding)
        {
            var stream = new ChannelDataReader(buffer, offset, count, encoding);
            var messageType = stream.ReadByte();

            if (messageType != SSH_FXP_HANDLE)
                throw new InvalidOperationException("Invalid message.");

            ResponseId = stream.ReadUInt32();
            // The handle is read as length-prefixed bytes and kept as is; it is only echoed back,
            // never interpreted.
            Handle = stream.ReadBinary();
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "SSH_FXP_HANDLE ({0}, 0x{1})".FormatInvariant(ResponseId, ToHex(Handle));
        }
    }
}
