using System;
using System.Text;

using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// Server status reply for a request, matched to it through ResponseId.
    /// </summary>
    internal class ikmir : SftpPacket
    {
        /// <summary>
        /// Gets the response id.
        /// </summary>
        /// <value>
        /// The response id.
        /// </value>
        public uint ResponseId { get; private set; }

        /// <summary>
        /// Gets the status code.
        /// </summary>
        /// <value>The status code.</value>
        public uint qpfhq { get; private set; }

        /// <summary>
        /// Gets status message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string jfbhp { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ikmir"/> class.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        /// <param name="encoding">The encoding.</param>
        /// <exception cref="InvalidOperationException">Invalid message.</exception>
        public ikmir(byte[] buffer, int offset, int count, Encoding encoding)
        {
            // The reader covers only count bytes from offset, so trailing buffer data is never
            // read as text.
            var stream = new mhwqh(buffer, offset, count, encoding);
            var messageType = stream.nrumc();

            if (messageType != SSH_FXP_STATUS)
                throw new InvalidOperationException("Invalid message.");

            ResponseId = stream.zoxhg();
            qpfhq = stream.zoxhg();
            // The error text is optional on the wire; when the message ends after the code,
            // ErrorMessage becomes empty rather than null, so callers need no null check.
            if (stream.vvvpx > 0)
                jfbhp = stream.hgkim();
            else
                jfbhp = string.Empty;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "SSH_FXP_STATUS ({0}, {1}, '{2}')".cubxy(ResponseId, qpfhq, jfbhp);
        }
    }
}
