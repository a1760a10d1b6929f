using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// TlsSocket's classic core (TLS 1.2 and older): the client of <see cref="Tls12Core"/> over
    /// the transport TlsSocket hands over.
    /// </summary>
    internal class bivtk : Tls12Core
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

        protected override TlsSocket Owner
        {
            get { return owner; }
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
