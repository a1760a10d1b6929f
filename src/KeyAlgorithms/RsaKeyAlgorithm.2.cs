using draralor;
using Rebex.Security.Cryptography.Pkcs;

namespace KeyAlgorithms
{
    internal partial class RsaKeyAlgorithm
    {
        gliiv zkdmy.dsmfr()
        {
            return RsaKeyPair.Generate();
        }

        gliiv zkdmy.wbgsc(PrivateKeyInfo privateKey)
        {
            return RsaKeyPair.FromPrivateKey(privateKey);
        }

        gliiv zkdmy.dfrkp(PublicKeyInfo publicKey)
        {
            return FromPublicKey(publicKey);
        }
    }
}
