using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// Client's opening message: the type byte followed by the protocol version it asks for, as a
    /// uint32.
    /// </summary>
    internal class uzcgm : SftpPacket
    {
        private readonly uint _version;

        public override void nqvsx(idvtn stream)
        {
            eeufy(stream, SSH_FXP_INIT);
            surhb(stream, _version);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="uzcgm"/> class.
        /// </summary>
        public uzcgm(int version)
        {
            // A negative version becomes a large unsigned value; the wire format has no signed
            // form.
            _version = (uint) version;
        }

        public override string ToString()
        {
            return "SSH_FXP_INIT ({0})".cubxy(_version);
        }
    }
}
