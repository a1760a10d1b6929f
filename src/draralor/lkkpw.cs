/*
 * Holds an originator key as an AlgorithmIdentifier and a qraoa public key; these are created as
 * yxqtu children when rxaer asks for index 0 or 1, checked for presence by bzrvn and written out
 * by tofpd.
 */
using draralor;
using Rebex;
using Rebex.IO;
using Rebex.Security.Cryptography.Pkcs;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


#nullable enable
#pragma warning disable 0618
namespace draralor
{
    internal class lkkpw : yxqtu
    {
        private AlgorithmIdentifier algorithm;

        private qraoa publicKey;

        public AlgorithmIdentifier sjrjf
        {
            get
            {
                return this.algorithm;
            }
        }

        public byte[] plvot
        {
            get
            {
                // Needs publicKey to have been created by rxaer index 1 first.
                return this.publicKey.nyaba;
            }
        }

        void yxqtu.qprjn(qliey type, bool constructed, int tag)
        {
            mmqvf.sbzcg(qliey.xhsvy, type, constructed);
        }

        yxqtu yxqtu.rxaer(qliey type, bool constructed, int index)
        {
            switch (index)
            {
                case 0:
                    return this.algorithm = new AlgorithmIdentifier();
                case 1:
                    return this.publicKey = new qraoa();
            }
            // Any other index yields null, so no child is made.
            return null;
        }

        /// <summary>
        /// Content bytes are ignored; the data lives only in the two children.
        /// </summary>
        void yxqtu.dgiwg(byte[] buffer, int offset, int count) {}

        void yxqtu.bzrvn()
        {
            if (this.algorithm == null)
            {
                throw new CryptographicException("Originator identifier does not contain an algorithm.");
            }

            if (this.publicKey == null)
            {
                throw new CryptographicException("Originator identifier does not contain a public key.");
            }
        }

        void yxqtu.tofpd(gxcsx writer)
        {
            // The array order, algorithm then public key, is the order the children are written,
            // matching the indexes rxaer uses.
            yxqtu[] children =
            {
                this.algorithm,
                this.publicKey
            };
            writer.gftyv((qliey)16, children);
        }
    }
}
