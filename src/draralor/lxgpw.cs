/*
 * Holds a version, a subject name, public key info and an attribute collection, and works with
 * them through the yxqtu members. rxaer creates a fresh object for index 0, 1 or 2, and for 65536
 * it returns an rjvwe wrapper over the existing attributes. bzrvn then requires version, subject
 * and key info before calling bsssk and kppkm. tofpd writes the fields to a gxcsx.
 */
namespace draralor
{
    internal class lxgpw : yxqtu
    {
        internal lxgpw()
        {
            // Version starts as dafis(0), so an instance that was never filled still has a version
            // for bzrvn and tofpd.
            this.version = new dafis(0);
        }

        private dafis version;
        private zpctn subject = null;
        private Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKeyInfo = null;
        private Rebex.Security.Cryptography.Pkcs.CryptographicAttributeCollection attributes = new Rebex.Security.Cryptography.Pkcs.CryptographicAttributeCollection();

        public Rebex.Security.Certificates.DistinguishedName rpkqd
        {
            // Subject starts null and setting null clears it, so reading this before a subject
            // exists throws NullReferenceException.
            get { return this.subject.cilgl; }
            set
            {
                this.subject = (null != value) ? new zpctn(value) : null;
            }
        }
        public Rebex.Security.Cryptography.Pkcs.CryptographicAttributeCollection puuym { get { return this.attributes; } }
        public Rebex.Security.Cryptography.Pkcs.PublicKeyInfo frhpg { get { return this.publicKeyInfo; } set { this.publicKeyInfo = value; } }

        void yxqtu.qprjn(qliey p0, bool p1, int p2)
        {
            mmqvf.sbzcg(qliey.xhsvy, p0, p1);
        }

        yxqtu yxqtu.rxaer(qliey p0, bool p1, int p2)
        {
            switch (p2)
            {
                case 0:
                    // Each case replaces its field with a new empty object and returns that
                    // object, so a repeated index discards the earlier value.
                    return this.version = new dafis();
                case 1:
                    return this.subject = new zpctn();
                case 2:
                    return this.publicKeyInfo = new Rebex.Security.Cryptography.Pkcs.PublicKeyInfo();
                case 65536:
                    return new rjvwe(this.attributes, 0, qliey.qqncg);
            }

            return null;
        }

        void yxqtu.bzrvn()
        {
            if (null == this.version)
                throw new System.Security.Cryptography.CryptographicException("Version not found in public key and challenge.");
            if (null == this.subject)
                throw new System.Security.Cryptography.CryptographicException("Subject not found in public key and challenge.");
            if (null == this.publicKeyInfo)
                throw new System.Security.Cryptography.CryptographicException("Public key info not found in public key and challenge.");

            this.publicKeyInfo.bsssk();
            this.attributes.kppkm();
        }

        void yxqtu.dgiwg(byte[] p0, int p1, int p2)
        {
        }

        void yxqtu.tofpd(gxcsx p0)
        {
            // When the collection is empty, the attributes are left out instead of being written
            // as an empty rjvwe.
            if (this.attributes.Count == 0)
                p0.bfwbq(this.version, this.subject, this.publicKeyInfo);
            else
                p0.bfwbq(this.version, this.subject, this.publicKeyInfo, new rjvwe(this.attributes, 0, qliey.qqncg));
        }
    }
}
