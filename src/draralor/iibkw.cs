/*
 * Holds a DigestInfo pair, a digest algorithm identifier followed by a digest value, and lets it
 * be read or written as a two-element sequence through the yxqtu interface. When read, rxaer
 * supplies an empty child object for each index, and bzrvn checks afterwards that both were
 * supplied. When written, tofpd passes both children to the writer in that same order.
 */
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using System.Security.Cryptography;

using rebex = Rebex.Security.Cryptography;
using ssc = System.Security.Cryptography;

namespace draralor
{
    internal class iibkw : yxqtu
    {
        AlgorithmIdentifier digestAlgorithm;
        aqmmx digestValue;

        public iibkw()
        {
        }

        public iibkw(ObjectIdentifier algorithm, byte[] digest)
        {
            // The algorithm identifier pairs the given OID with the parameters returned by new
            // atzxj().bvhid().
            digestAlgorithm = new AlgorithmIdentifier(algorithm, new atzxj().bvhid());
            digestValue = new aqmmx(digest, false);
        }

        /**
		 * The {@link ObjectIdentifier} object identifying the digest algorithm.
		 */
        public ObjectIdentifier vvsjk
        {
            get { return digestAlgorithm.Oid; }
        }

        /**
		 * The digest.
		 */
        public byte[] iqhnt
        {
            get { return digestValue.pjqyl; }
        }

        void yxqtu.qprjn(qliey p0, bool p1, int p2)
        {
            mmqvf.sbzcg(qliey.xhsvy, p0, p1);
        }

        /// <summary>
        /// The index follows sequence order: 0 is the algorithm and 1 is the digest. Each call
        /// replaces the field with a new empty object, which the caller fills, so the field ends up
        /// holding what was read. Any other index returns null.
        /// </summary>
        yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)
        {
            int b = p2;

            switch (b)
            {
                case 0:
                    digestAlgorithm = new AlgorithmIdentifier();
                    return digestAlgorithm;
                case 1:
                    digestValue = new aqmmx();
                    return digestValue;
                default:
                    return null;
            }
        }

        void yxqtu.dgiwg(byte[] p0, int p1, int p2)
        {
        }

        /**
		 * Validates this <code>DigestInfo</code> object. If invalid, throws an exception.
		 */
        void yxqtu.bzrvn()
        {
            // Either field is still null after the parameterless constructor if its index was
            // never requested through rxaer.
            if (digestAlgorithm == null)
                throw new ssc.CryptographicException("Digest algorithm not found in DigestInfo.");
            if (digestValue == null)
                throw new ssc.CryptographicException("Digest not found in DigestInfo.");
        }

        public void tofpd(gxcsx p0)
        {
            // Algorithm first, then digest, which matches the indexes rxaer uses when reading.
            p0.bfwbq(new yxqtu[] { digestAlgorithm, digestValue });
        }
    }
}
