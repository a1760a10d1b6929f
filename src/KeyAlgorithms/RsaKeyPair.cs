using System;
using System.Security.Cryptography;
using draralor;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace KeyAlgorithms
{
    /// <summary>
    /// An RSA key pair, or an RSA public key alone, held by .NET's <see cref="RSA"/>.
    /// </summary>
    internal class RsaKeyPair : ctonz
    {
        private RsaKeyPair(RSA rsa)
            : base(rsa, true)
        {
        }

        public override AsymmetricKeyAlgorithmId yhlnp
        {
            get { return AsymmetricKeyAlgorithmId.RSA; }
        }

        public override string jparr
        {
            get { return "rsa" + KeySize; }
        }

        public static RsaKeyPair FromPublicKey(PublicKeyInfo publicKey)
        {
            RSA rsa = RSA.Create();
            rsa.ImportSubjectPublicKeyInfo(publicKey.Encode(), out _);
            return new RsaKeyPair(rsa);
        }

        public static RsaKeyPair FromPrivateKey(PrivateKeyInfo privateKey)
        {
            if (privateKey == null)
                throw new ArgumentNullException("privateKey");
            return new RsaKeyPair(RSA.Create(privateKey.GetRSAParameters()));
        }

        public static RsaKeyPair Generate()
        {
            return new RsaKeyPair(RSA.Create());
        }
    }
}
