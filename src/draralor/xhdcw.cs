/*
 * Converts an ECDSA key between a blob and a PrivateKeyInfo, translating between curve names and
 * object identifier strings through armpb.
 */
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

#pragma warning disable 1591
namespace draralor
{
    class xhdcw : coqgh
    {
        public PrivateKeyInfo vgfhh(estfw blob, string curveName)
        {
            estfw w2;
            string oidString;
            byte[] q, d;
            w2 = blob;
            // hdwar is called on the blob before the public value q and the private value d are
            // read.
            w2.hdwar();
            q = w2.odxzn();
            d = w2.odxzn();
            oidString = armpb.wxdjk(curveName);
            PrivateKeyInfo privateKeyInfo;
            xqtwb privateKey = new xqtwb(d, q, (ObjectIdentifier)oidString);
            privateKeyInfo = new PrivateKeyInfo(privateKey,
                AsymmetricKeyAlgorithmId.ECDsa);
            return privateKeyInfo;
        }

        public mhgfa xcrvi(PrivateKeyInfo keyInfo)
        {
            byte[] q;
            estfw w1, publicKeyBlob;
            q = keyInfo.GetPublicKey().ToBytes();
            w1 = new estfw();
            string nistCurveId = armpb.mwieu(keyInfo.KeyAlgorithm);
            string curveId;
            curveId = nistCurveId;
            w1.ddiwc(curveId);
            w1.wfiuq(q);
            byte[] d = keyInfo.mwlrn();
            xqtwb privateKey = new xqtwb();
            // The d from mwlrn is loaded into an xqtwb by mmqvf.dqtyf. The private blob then
            // stores the value read back from iieqe.pjqyl, after the curve id and q.
            mmqvf.dqtyf(privateKey, d);
            w1.ypbcv(privateKey.iieqe.pjqyl);
            publicKeyBlob = new estfw();
            publicKeyBlob.ddiwc(keyInfo.crpbg);
            publicKeyBlob.ddiwc(curveId);
            publicKeyBlob.wfiuq(q);

            return new mhgfa(publicKeyBlob.mtbyb(), w1.mtbyb());
        }
    }
}
