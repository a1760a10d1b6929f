using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// TlsSocket's classic core (TLS 1.2 and older). TLS 1.2 and older are not supported by this
    /// build: the tree holds no TLS 1.2 handshake, so this core takes the socket, the transport
    /// and the settings TlsSocket hands over, passes data through unprotected, and its
    /// negotiation throws <see cref="TlsException"/> (<see cref="hrrfj.wefdm"/>).
    /// </summary>
    internal class bivtk : hrrfj
    {
        private TlsSocket owner;
        private fvldy negotiating;

        public bivtk(ISocket socket)
            : base(socket)
        {
        }

        /// <summary>
        /// The TlsSocket this core works for.
        /// </summary>
        public TlsSocket nmack
        {
            get { return owner; }
            set { owner = value; }
        }

        /// <summary>
        /// Takes the transport channel the data goes through.
        /// </summary>
        public void equvm(eroju transport)
        {
            Transport = transport;
        }

        /// <summary>
        /// Takes TlsSocket's flag that is set while BeginNegotiate starts a negotiation.
        /// </summary>
        public void ieegj(fvldy negotiatingFlag)
        {
            negotiating = negotiatingFlag;
        }
    }
}
