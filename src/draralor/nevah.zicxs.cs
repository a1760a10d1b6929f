/*
 * Defines a handshake state whose bhtgc step calls yoxkl on p0 and pairs that result with the next
 * state bgtxa.hlqoe from sdavh.bveum. It then returns an mptrx built from qmocd.
 */
using System.Security.Cryptography;

namespace draralor
{
    internal class kffoa : qgtic
    {
        /// <summary>
        /// bgtxa.xxtah is only the default id; oiaap passes rsduj instead.
        /// </summary>
        public kffoa(cnmoq handshakeConnectionStateFactory, qgtic previousState, lyixp handshakeSerializer, bgtxa currentStateId = bgtxa.xxtah)
            : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, currentStateId)
        {
        }

        protected override mmylx<mptrx> bhtgc(iwhee p0)
        {
            mmylx<gkttn<sbnsj, nntla>> obj = rlphg.dcwxw<sbnsj, gkttn<sbnsj, nntla>>(this.yoxkl(p0), received => new gkttn<sbnsj, nntla>(received, sdavh.bveum(this, bgtxa.hlqoe, yuyxq)));
            return rlphg.dcwxw<gkttn<sbnsj, nntla>, mptrx>(obj, pair => new mptrx(pair.qmocd));
        }
    }
}
