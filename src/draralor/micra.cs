/*
 * Converts a DSA key between a blob and a PrivateKeyInfo. vgfhh reads P, Q, G, Y and X in order.
 * xcrvi writes them back in the same order as the private blob and also builds an ssh-dss public
 * blob.
 */
#pragma warning disable 1591
namespace draralor
{
    class micra : coqgh
    {
        public Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo vgfhh(estfw blob, string curveName)
        {
            // This reading order must match the writing order used for the private blob in xcrvi.
            System.Security.Cryptography.DSAParameters parameters = new System.Security.Cryptography.DSAParameters();
            parameters.P = blob.odxzn();
            parameters.Q = blob.odxzn();
            parameters.G = blob.odxzn();
            parameters.Y = blob.odxzn();
            parameters.X = blob.odxzn();

            return new Rebex.Security.Cryptography.
                Pkcs.PrivateKeyInfo(parameters);
        }

        public mhgfa xcrvi(Rebex.Security.Cryptography.Pkcs.
            PrivateKeyInfo keyInfo)
        {
            System.Security.Cryptography.DSAParameters parameters = keyInfo.
                GetDSAParameters();

            estfw w1, w2, privateKeyBlob = new estfw(), publicKeyBlob = new estfw();

            w1 = privateKeyBlob;
            w1.ypbcv(parameters.P);
            w1.ypbcv(parameters.Q);
            w1.ypbcv(parameters.G);
            w1.ypbcv(parameters.Y);
            w1.ypbcv(parameters.X);

            // The public blob carries the key type name and P, Q, G and Y, and leaves out the
            // private value X.
            w2 = publicKeyBlob;
            w2.ddiwc("ssh-dss");
            w2.ypbcv(parameters.P);
            w2.ypbcv(parameters.Q);
            w2.ypbcv(parameters.G);
            w2.ypbcv(parameters.Y);

            return new mhgfa(publicKeyBlob.mtbyb(), privateKeyBlob.mtbyb());
        }
    }
}
