/*
 * Defines a handshake state that passes its previous state and the fixed id bgtxa.fzsvw to the
 * base.
 */
namespace draralor
{
    internal class larhc : qgtic
    {
        public larhc(cnmoq handshakeConnectionStateFactory, qgtic previousState, lyixp handshakeSerializer)
            : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, bgtxa.fzsvw)
        {
        }
    }
}
