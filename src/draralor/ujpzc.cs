/*
 * Holds an issuer name (zpctn) and a serial number (dafis) as a yxqtu element; it is either built
 * from a DistinguishedName and serial bytes or filled through rxaer, which creates the issuer at
 * index 0 and the serial number at index 1, and tofpd writes both in that order.
 */
using draralor;
using Rebex;
using Rebex.IO;
using Rebex.Security.Certificates;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


#nullable enable
#pragma warning disable 0618
namespace draralor
{
    internal class ujpzc : yxqtu
    {
        private zpctn issuer;

        private dafis serialNumber;

        public ujpzc() {}

        public ujpzc(DistinguishedName dn, byte[] serialNumber)
        {
            this.issuer = new zpctn(dn);
            this.serialNumber = new dafis(serialNumber);
        }

        public DistinguishedName ugbvm
        {
            get
            {
                // Needs issuer to be set, by the second constructor or by rxaer index 0; the same
                // holds for serialNumber in rakvh.
                return this.issuer.cilgl;
            }
        }

        public byte[] rakvh
        {
            get
            {
                return this.serialNumber.pjqyl;
            }
        }

        void yxqtu.qprjn(qliey type, bool constructed, int tag)
        {
            // The header is passed to mmqvf.sbzcg with qliey.xhsvy as the first argument; the tag
            // is not used.
            mmqvf.sbzcg(qliey.xhsvy, type, constructed);
        }

        yxqtu yxqtu.rxaer(qliey type, bool constructed, int index)
        {
            switch (index)
            {
                case 0:
                    return this.issuer = new zpctn();
                case 1:
                    return this.serialNumber = new dafis();
            }
            return null;
        }

        void yxqtu.dgiwg(byte[] buffer, int offset, int count) {}

        /// <summary>
        /// Rejects an element missing either part, checking issuer first.
        /// </summary>
        void yxqtu.bzrvn()
        {
            if (this.issuer == null)
            {
                throw new CryptographicException("Subject identifier does not contain an issuer.");
            }

            if (this.serialNumber is null)
            {
                throw new CryptographicException("Subject identifier does not contain a serial number.");
            }
        }

        void yxqtu.tofpd(gxcsx writer)
        {
            yxqtu[] children =
            {
                this.issuer,
                this.serialNumber
            };
            writer.gftyv((qliey)16, children);
        }
    }
}
