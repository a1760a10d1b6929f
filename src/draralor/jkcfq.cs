/*
 * Converts an Ed25519 key between a blob and a PrivateKeyInfo, checking field lengths on the way
 * in and writing ssh-ed25519 public and private blobs on the way out.
 */
using System;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace draralor
{
    /// <summary>
    /// Ed25519. Public key 32 bytes. Private key 64 bytes.
    /// </summary>
    class jkcfq : coqgh
    {
        public const int tllot = 32;
        public const int iqpfc = 64;
        public PrivateKeyInfo vgfhh(estfw blob, string curveName)
        {
            // The blob holds the 32-byte public value first and then the 64-byte private value; a
            // wrong length in either throws ArgumentException.
            byte[] q = blob.odxzn();
            if (q.Length != tllot) throw new ArgumentException();
            byte[] d = blob.odxzn();
            if (d.Length != iqpfc) throw new ArgumentException();
            AlgorithmIdentifier algorithmIdentifier = new AlgorithmIdentifier((ObjectIdentifier)"1.3.101.112");
            return new PrivateKeyInfo(algorithmIdentifier, d, null, AsymmetricKeyAlgorithmId.EdDsa);
        }
        public mhgfa xcrvi(PrivateKeyInfo keyInfo)
        {
            byte[] publicKey = keyInfo.GetPublicKey().ToBytes();
            // The private blob is written as the public key followed by the bytes from mwlrn.
            estfw privateKeyBlob = new estfw(); privateKeyBlob.wfiuq(publicKey); privateKeyBlob.wfiuq(keyInfo.mwlrn()); //d 
            estfw publicKeyBlob = new estfw(); publicKeyBlob.ddiwc("ssh-ed25519"); publicKeyBlob.wfiuq(publicKey);
            return new mhgfa(publicKeyBlob.mtbyb(), privateKeyBlob.mtbyb());
        }
    }
}
