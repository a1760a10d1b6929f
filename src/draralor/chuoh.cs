using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// TlsSocket's task-based core (TLS 1.2 and older; also the fallback when a peer asks the
    /// TLS 1.3 core for an older version). TLS 1.2 and older are not supported by this build: the
    /// tree holds no TLS 1.2 handshake, so this core takes the socket, the transport and the
    /// settings TlsSocket hands over, passes data through unprotected, and its negotiation throws
    /// <see cref="TlsException"/>.
    /// </summary>
    internal class chuoh : hrrfj
    {
        private TlsSocket owner;

        public chuoh(ISocket socket)
            : base(socket)
        {
        }

        /// <summary>
        /// The TlsSocket this core works for.
        /// </summary>
        public TlsSocket pudvw
        {
            get { return owner; }
            set { owner = value; }
        }

        /// <summary>
        /// Takes the transport channel the data goes through.
        /// </summary>
        public void xclwb(eroju transport)
        {
            Transport = transport;
        }
    }
}
