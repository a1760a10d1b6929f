using System;
using System.Globalization;
using draralor;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace KeyAlgorithms
{
    /// <summary>
    /// Key algorithm names: "rsa", "dsa" or "dh" followed by the key size in bits (such as "rsa2048"), as the key registry (<see cref="kwwqv"/>) names them.
    /// </summary>
    internal static class KeyAlgorithmNames
    {
        public static bool TryParse(string name, out AsymmetricKeyAlgorithmId algorithmId, out int keySize)
        {
            string prefix;
            if (szgov.ofivd(name))
            {
                algorithmId = AsymmetricKeyAlgorithmId.RSA;
                prefix = "rsa";
            }
            else if (szgov.gdhqq(name))
            {
                algorithmId = AsymmetricKeyAlgorithmId.DSA;
                prefix = "dsa";
            }
            else if (szgov.wuyda(name))
            {
                algorithmId = AsymmetricKeyAlgorithmId.DiffieHellman;
                prefix = "dh";
            }
            else
            {
                algorithmId = 0;
                keySize = 0;
                return false;
            }
            return int.TryParse(name.Substring(prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out keySize);
        }

        public static AsymmetricKeyAlgorithmId ToAsymmetricKeyAlgorithmId(this KeyAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case KeyAlgorithm.RSA: return AsymmetricKeyAlgorithmId.RSA;
                case KeyAlgorithm.DSA: return AsymmetricKeyAlgorithmId.DSA;
                case KeyAlgorithm.ECDsa: return AsymmetricKeyAlgorithmId.ECDsa;
                case KeyAlgorithm.ED25519: return AsymmetricKeyAlgorithmId.EdDsa;
                default: return 0;
            }
        }
    }
}
