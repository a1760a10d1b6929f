/*
 * Produces RSA key algorithm objects only for algorithm names that parse to RSA with an accepted
 * key size, and builds RSA key pairs from public key info. Create returns null on any rejection,
 * and it is the only way to get an instance.
 */
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using draralor;

namespace KeyAlgorithms
{
    /// <summary>
    /// Key algorithm implementation for RSA.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    internal partial class RsaKeyAlgorithm : zkdmy
    {
        public static zkdmy Create(string algorithmName)
        {
            AsymmetricKeyAlgorithmId algorithmId;
            int keySize;
            // TryParse splits the name into an algorithm id and a key size; if it fails to parse,
            // Create returns null rather than throwing.
            bool success = KeyAlgorithmNames.TryParse(algorithmName, out algorithmId, out keySize);
            if (!success)
            {
                return null;
            }

            // not RSA?
            if (algorithmId != AsymmetricKeyAlgorithmId.RSA)
            {
                return null;
            }

            // not valid key size?
            if ((keySize & 0x3F) != 0 || keySize < 512 || keySize > 4096)
            {
                // Sizes must be multiples of 64 from 512 to 4096. For example, 2048 passes, but
                // 1000 fails because 1000 & 63 is 40.
                return null;
            }

            return new RsaKeyAlgorithm();
        }

        // instances are created through Create only
        private RsaKeyAlgorithm()
        {
        }

        public gliiv FromPublicKey(PublicKeyInfo publicKey)
        {
            if (publicKey == null)
                throw new ArgumentNullException("publicKey");

            // Unlike Create, a non-RSA input here throws instead of returning null.
            if (publicKey.KeyAlgorithm.ToAsymmetricKeyAlgorithmId() != AsymmetricKeyAlgorithmId.RSA)
                throw new CryptographicException("Unsupported key algorithm.");

            return RsaKeyPair.FromPublicKey(publicKey);
        }

    }
}
