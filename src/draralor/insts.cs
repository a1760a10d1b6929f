/*
 * Converts an RSA private key between a blob and a PrivateKeyInfo. vgfhh reads six values into
 * RSAParameters, and xcrvi writes the same six back in the same order. The two orders must match,
 * or a round trip mixes up the fields.
 */
#pragma warning disable 1591
namespace draralor
{
    class insts : coqgh
    {
        public Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo vgfhh(estfw blob, string curveName)
        {
            System.Security.Cryptography.RSAParameters parameters = new System.Security.Cryptography.RSAParameters();
            parameters.Modulus = blob.mfmvs();
            parameters.Exponent = blob.mfmvs();
            parameters.D = blob.mfmvs();
            parameters.InverseQ = blob.mfmvs();
            parameters.P = blob.mfmvs();
            parameters.Q = blob.mfmvs();

            return new Rebex.Security.Cryptography.
                Pkcs.PrivateKeyInfo(
                     parameters);
        }

        public mhgfa xcrvi(Rebex.Security.Cryptography.Pkcs.
            PrivateKeyInfo keyInfo)
        {
            System.Security.Cryptography.RSAParameters parameters = keyInfo.GetRSAParameters();
            // w1 and privateKeyBlob are the same object, so every write through w1 lands in the
            // blob that is returned below.
            estfw privateKeyBlob = new estfw(),
                w1 = privateKeyBlob;
            w1.ypbcv(parameters.Modulus);
            w1.ypbcv(parameters.Exponent);
            w1.ypbcv(parameters.D);
            w1.ypbcv(parameters.InverseQ);
            w1.ypbcv(parameters.P);
            w1.ypbcv(parameters.Q);

            return new mhgfa(
                (keyInfo.GetPublicKey().
                ToBytes()), privateKeyBlob.mtbyb());
        }
    }
}
