using Rebex.Net;

namespace draralor
{
    /// <summary>
    /// TlsSocket's task-based core (TLS 1.2 and older; also the fallback when a peer asks the
    /// TLS 1.3 core for an older version): the client of <see cref="Tls12Core"/>. After a
    /// fallback the parameters hold the ClientHello the TLS 1.3 core sent and the bytes it
    /// received (rtdjf): the handshake goes on from that ClientHello, reading those bytes first.
    /// </summary>
    internal class chuoh : Tls12Core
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

        protected override TlsSocket Owner
        {
            get { return owner; }
        }

        public override System.Threading.Tasks.Task knnvp()
        {
            szllv replay = cymqm.rtdjf;
            if (replay == null)
            {
                return base.knnvp();
            }

            // The bytes the TLS 1.3 core received (its refused ServerHello and what followed) are
            // read again; without the shared channel, the refused record is rebuilt from rtdjf.
            // A server was handed the ClientHello message itself (ekmwo): it answers it and reads
            // on from the transport, where a receive the TLS 1.3 core left waiting leaves its bytes.
            SharedReceiveChannel shared = Transport as SharedReceiveChannel;
            byte[] received = shared != null ? shared.Detach() : new byte[0];
            if (cymqm.Entity == TlsConnectionEnd.Server)
                return NegotiateAsync(replay.ClientHello.dxivr());
            if (received.Length == 0)
            {
                int length = replay.ReceivedData.pgxxk;
                received = replay.ReceivedData.pblcs(new dzieq<byte>(new byte[] { 22, 3, 3, (byte)(length >> 8), (byte)length })).dxivr();
            }
            Channel = vcaqz.WithData(Transport, received, exokn.aixxt);
            return NegotiateAsync(replay.ClientHello.dxivr());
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
