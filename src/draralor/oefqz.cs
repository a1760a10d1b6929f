using System.Linq;

namespace draralor {
    /// <summary>
    /// == SERVER TLS STATE ==
    /// Initial handshake state. Keeps the start parameters and moves on to the
    /// received client hello state when the client hello arrives.
    /// </summary>
    internal class oefqz : qgtic {
        public oefqz(cnmoq handshakeConnectionStateFactory, lyixp messageSerializer, int tlsConnectionId)
            : base(handshakeConnectionStateFactory, messageSerializer, exokn.rtjkj, bgtxa.deiqi, tlsConnectionId, deqwe<fgycu>.pmvke)
        {
        }

        protected override mmylx<mptrx> dqtvg(ohxfb message)
        {
            // The transcript is updated before the parameters are stored, so a failed transcript
            // update leaves Parameters unchanged. On success the state stays as it is.
            return
                from transcript in yoxkl(message)
                from stored in StoreParameters(message.mtfwp)
                select new mptrx(this);
        }

        private mmylx<zhqce> StoreParameters(njuhw parameters)
        {
            fexot = parameters;
            return zhqce.lpeqd;
        }

        protected override mmylx<mptrx> vtjso(usjzs message)
        {
            // An existing ReceivedClientHello state is reused if one is known. A repeated client
            // hello then returns to that same state object instead of creating a second one.
            return
                from transcript in yoxkl(message)
                let existingState = qeezp.SingleOrDefault(state => state.tjpin == bgtxa.pevbp)
                let nextState = existingState ?? sdavh.bveum(this, bgtxa.pevbp, yuyxq)
                select new mptrx(nextState);
        }

        public void pdnwo(int preSharedKey)
        {
            // Throws if a pre-shared key is already set, so it can be assigned only once.
            kokxc = preSharedKey;
        }
    }
}
