/*
 * Reads and writes the three DSS domain parameters P, Q and G as a sequence, and turns them into
 * DSAParameters. When read, rxaer hands out the existing P, Q and G objects in order. Reaching G
 * marks the parameters as complete, which bzrvn requires. The static onoiy parses a byte array
 * this way and also derives J from P and Q.
 */
using System.Security.Cryptography;
using fcwqf = Rebex.Security.Cryptography.Pkcs.IntegerInternal;

namespace draralor
{
    internal class tubop : yxqtu
    {
        private bool complete;
        private readonly dafis primeP = new dafis();
        private readonly dafis subprimeQ = new dafis();
        private readonly dafis generatorG = new dafis();

        internal tubop()
        {
        }

        internal tubop(dafis p, dafis q, dafis g)
        {
            primeP = p;
            subprimeQ = q;
            generatorG = g;
        }
        public DSAParameters prwca()
        {
            return new DSAParameters
            {
                P = dafis.qocjc(primeP.pjqyl),
                Q = dafis.qocjc(subprimeQ.pjqyl),
                G = dafis.qocjc(generatorG.pjqyl),
            };
        }

        void yxqtu.qprjn(qliey p0, bool p1, int p2)
        {
            mmqvf.sbzcg(qliey.xhsvy, p0, p1);
        }

        yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)
        {
            // Unlike a fresh-object approach, the existing instances are returned for the caller
            // to fill. Requesting index 2 is the only thing that sets complete, so any input that
            // stops before G fails validation.
            switch (p2)
            {
                case 0: return primeP;
                case 1: return subprimeQ;
                case 2:
                    complete = true;
                    return generatorG;
                default: return null;
            }
        }

        void yxqtu.dgiwg(byte[] p0, int p1, int p2)
        {

        }

        void yxqtu.bzrvn()
        {
            if (!complete)
                throw new CryptographicException("Invalid DssParms.");
        }

        public void tofpd(gxcsx p0)
        {
            p0.bfwbq(new yxqtu[] { primeP, subprimeQ, generatorG });
        }

        /// <summary>
        /// Parses the bytes into a new tubop through mmqvf.dqtyf, then converts P and Q to integers
        /// so that J can be computed. G is passed through unchanged.
        /// </summary>
        internal static DSAParameters onoiy(byte[] p0)
        {
            // Read ASN.1/DER data.
            var p = new tubop();
            mmqvf.dqtyf(p, p0);

            // Get DSS data.
            DSAParameters p1 = p.prwca();
            fcwqf P = fcwqf.vwywl(p1.P);
            fcwqf Q = fcwqf.vwywl(p1.Q);

            // J = (P-1) / Q
            fcwqf J = (P - 1) / Q;
            p1.J = J.zmxri(false);

            return p1;
        }
    }
}
