/*
 * Elliptic-curve key-agreement key built on hchpu. It shares fwldr and xtuja with ddofw but
 * returns the result of hrlda unchanged, and it builds peer key blobs from the curve settings held
 * in qlmed.
 */
namespace draralor
{
    using System.Security;
    using System.Security.Cryptography;
    
    using Rebex;
    using Rebex.Security.Cryptography;
    using Rebex.Security.Cryptography.Pkcs;

    [SecuritySafeCritical]
    internal class igctc : hchpu, vgswx, jppff, uphvw
    {
        public igctc(kwwqv algorithmDescriptor) : base(algorithmDescriptor)
        {
        }

        public override bool zewda(cyshb parameters)
        {
            return false;
        }

        public virtual KeyMaterialDeriver fwldr(byte[] otherPublicKey)
        {
            rsaxt();

            return bofee(otherPublicKey);
        }

        public byte[] xtuja(byte[] otherPublicKey)
        {
            rsaxt();
            return hrlda(otherPublicKey);
        }

        protected override byte[] pgqsz(byte[] publicValue)
        {
            var curve = aqahe.dqxmo(qlmed.nutzx.ravxi);
            // The comparison is exact and case-sensitive, so only the name ecdh-sha2-curve25519
            // sets the Curve25519 flag for aqahe.qknem, and every other name, including one with
            // different casing, leaves it false.
            var isCurve25519 = qlmed.nutzx.voxqv == "ecdh-sha2-curve25519";
            var keyInfo = qlmed.ruyaj.hbejr;

            return aqahe.qknem(publicValue, curve, keyInfo.uuopu, isCurve25519);
        }
    }
}
