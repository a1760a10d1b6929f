using Renci.SshNet.Common;

namespace Renci.SshNet.Sftp.Messages
{
    /// <summary>
    /// Client's opening message: the type byte followed by the protocol version it asks for, as a
    /// uint32.
    /// </summary>
    internal class InitMessage : SftpMessage
    {
        private readonly uint _version;

        public override void WriteBytes(SshDataStream stream)
        {
            WriteByte(stream, SSH_FXP_INIT);
            stream.Write(_version);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InitMessage"/> class.
        /// </summary>
        public InitMessage(int version)
        {
            // A negative version becomes a large unsigned value; the wire format has no signed
            // form.
            _version = (uint) version;
        }

        public override string ToString()
        {
            return "SSH_FXP_INIT ({0})".FormatInvariant(_version);
        }
    }
}
