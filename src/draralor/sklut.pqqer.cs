/*
 * Defines a subclass of kffoa, started with state id bgtxa.rsduj, whose xcvnz step calls
 * rzwjl.zshul, fpuda and rgtng on p0 in that order. It then calls yoxkl and moves to bgtxa.xxtah,
 * the id kffoa uses by default.
 */
using System;
using System.Security.Cryptography;

namespace draralor
{
    internal class oiaap : kffoa
    {
        /// <summary>
        /// The base constructor takes previousState before handshakeSerializer, the reverse of this
        /// signature's order.
        /// </summary>
        public oiaap(cnmoq handshakeConnectionStateFactory, lyixp handshakeSerializer, qgtic previousState)
            : base(handshakeConnectionStateFactory, previousState, handshakeSerializer, bgtxa.rsduj)
        {
        }

        /// <summary>
        /// Each lambda ignores the earlier results and calls rzwjl or yoxkl with the same p0; the
        /// earlier values are carried in the nested tuple but never read, and only xelep reaches
        /// the returned mptrx.
        /// </summary>
        protected override mmylx<mptrx> xcvnz(osdku p0)
        {
            mmylx<zhqce> mmyxlDown = rzwjl.zshul(p0);
            Func<zhqce, mmylx<zhqce>> val = first => rzwjl.fpuda(p0);
            mmylx<mudzp<zhqce, zhqce>> obj = rlphg.gfcao<zhqce, zhqce, mudzp<zhqce, zhqce>>(mmyxlDown, val, (first, second) => new mudzp<zhqce, zhqce>(first, second));
            Func<mudzp<zhqce, zhqce>, mmylx<zhqce>> func = pair => rzwjl.rgtng(p0);
            mmylx<xqhwc<mudzp<zhqce, zhqce>, zhqce>> obj2 = rlphg.gfcao<mudzp<zhqce, zhqce>, zhqce, xqhwc<mudzp<zhqce, zhqce>, zhqce>>(obj, func, (pair, third) => new xqhwc<mudzp<zhqce, zhqce>, zhqce>(pair, third));
            Func<xqhwc<mudzp<zhqce, zhqce>, zhqce>, mmylx<sbnsj>> func2 = triple => this.yoxkl(p0);
            mmylx<drkyg<mmcle<xqhwc<mudzp<zhqce, zhqce>, zhqce>, sbnsj>, nntla>> obj3 = rlphg.dcwxw<mmcle<xqhwc<mudzp<zhqce, zhqce>, zhqce>, sbnsj>, drkyg<mmcle<xqhwc<mudzp<zhqce, zhqce>, zhqce>, sbnsj>, nntla>>(rlphg.gfcao<xqhwc<mudzp<zhqce, zhqce>, zhqce>, sbnsj, mmcle<xqhwc<mudzp<zhqce, zhqce>, zhqce>, sbnsj>>(obj2, func2, (triple, received) => new mmcle<xqhwc<mudzp<zhqce, zhqce>, zhqce>, sbnsj>(triple, received)), quad => new drkyg<mmcle<xqhwc<mudzp<zhqce, zhqce>, zhqce>, sbnsj>, nntla>(quad, sdavh.bveum(this, bgtxa.xxtah, yuyxq)));
            return rlphg.dcwxw<drkyg<mmcle<xqhwc<mudzp<zhqce, zhqce>, zhqce>, sbnsj>, nntla>, mptrx>(obj3, result => new mptrx(result.xelep));
        }
    }
}
