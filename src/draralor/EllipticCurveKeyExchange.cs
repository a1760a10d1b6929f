/*
 * Runs one elliptic-curve Diffie-Hellman exchange for a named curve. It sends the bytes from pupwm
 * in a pajjw packet, reads the host key blob, remote value and signature from the reply, and
 * builds a secret hasher from the agreement. If zkwhf returns bytes, they feed a HashSecretHasher;
 * if it returns null, an AgreementSecretHasher keeps the key object and a deriver. The
 * length-prefixed handshake fields are then hashed and checked against the server signature. On
 * the deriver path, that check can run twice with different secret prefix settings.
 */
using System.IO;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace draralor
{
    class EllipticCurveKeyExchange : KeyExchange
    {
        private readonly string curve;
        private readonly HashingAlgorithmId hashAlgorithm;
        private readonly int keySize;

        public EllipticCurveKeyExchange(string hostKeyAlgorithm, string curve, HashingAlgorithmId hashAlgorithm, int keySize) : base(hostKeyAlgorithm)
        {
            this.curve = curve;
            this.hashAlgorithm = hashAlgorithm;
            this.keySize = keySize;
        }

        public override void Negotiate(SshSession session, byte[] clientVersion, byte[] serverVersion, byte[] clientKexInit, byte[] serverKexInit, out SecretHasher sharedSecret, out byte[] exchangeHash, out SshPublicKey hostKey)
        {
            session.jqfij(LogLevel.Debug, "Negotiating key.");
            AsymmetricKeyAlgorithm asymmetricKeyAlgorithm = new AsymmetricKeyAlgorithm();
            asymmetricKeyAlgorithm.ojqvp(AsymmetricKeyAlgorithmId.ECDH, this.curve, 0);
            // These bytes are sent and hashed exactly as returned, without passing through
            // ToUnsigned.
            byte[] unsignedByteArray = asymmetricKeyAlgorithm.pupwm();
            pajjw packet = new pajjw(unsignedByteArray);
            session.fgyyb(packet, true);

            byte[] array2 = session.offsj(jlcog.pburq);
            // Field order here differs from the group exchange: host key blob, then remote value,
            // then signature. The read calls must follow that order.
            gowua reader = new gowua(array2, 0, array2.Length, EncodingTools.ASCII);
            byte[] hostKeyBlob = reader.dcrue();
            byte[] remotePublicKey = reader.mpyxs();
            byte[] signature = reader.itwbm();

            byte[] agreedSecret = asymmetricKeyAlgorithm.zkwhf(remotePublicKey);
            // When no bytes come back, the key object is handed to AgreementSecretHasher, which still uses it. It
            // is therefore cleared here instead of disposed.
            if (agreedSecret == null)
            {
                KeyMaterialDeriver deriver = asymmetricKeyAlgorithm.GetKeyMaterialDeriver(remotePublicKey);
                sharedSecret = new AgreementSecretHasher(deriver, asymmetricKeyAlgorithm, hashAlgorithm);
                asymmetricKeyAlgorithm = null;
            }
            else
            {
                // Returned bytes go through kifgr.yzzmm and then ToUnsigned before hashing. A
                // leading byte of 0x80 or more therefore gains a zero byte in front.
                byte[] unsignedData = ToUnsigned(kifgr.yzzmm(agreedSecret));
                sharedSecret = new HashSecretHasher(hashAlgorithm, unsignedData);
                asymmetricKeyAlgorithm.Dispose();
            }
            session.jqfij(LogLevel.Debug, "Validating signature.");
            MemoryStream memoryStream = new MemoryStream();
            WriteBlob(memoryStream, clientVersion);
            WriteBlob(memoryStream, serverVersion);
            WriteBlob(memoryStream, clientKexInit);
            WriteBlob(memoryStream, serverKexInit);
            WriteBlob(memoryStream, hostKeyBlob);
            WriteBlob(memoryStream, unsignedByteArray);
            WriteBlob(memoryStream, remotePublicKey);
            // Only the deriver path produces a hasher of this type, so the retry below runs only
            // when zkwhf returned null.
            AgreementSecretHasher cngSecret = (sharedSecret as AgreementSecretHasher);
            if (cngSecret != null)
            {
                session.jqfij(LogLevel.Debug, "Using MS CNG key material deriver.");
                // Rounds the curve key size up to whole bytes: 256 bits gives (256 + 7) / 8 = 32,
                // and 521 bits gives 528 / 8 = 66.
                int byteLength = (keySize + 7) / 8;
                // The first attempt passes -1 as the second argument. If the signature checks out,
                // the method returns with this hash and host key.
                cngSecret.SetSecretPrefix(byteLength, -1);
                exchangeHash = sharedSecret.Hash(memoryStream.ToArray(), null);
                if (VerifyServerSignature(hostKeyBlob, exchangeHash, signature, out hostKey) == null)
                {
                    return;
                }
                // After a failed first check, the prefix is set with 0 and the hash is recomputed
                // below. The stream bytes hashed are the same; only the hasher setting differs.
                cngSecret.SetSecretPrefix(byteLength, 0);
            }

            exchangeHash = sharedSecret.Hash(memoryStream.ToArray(), null);
            SshException sshException = VerifyServerSignature(hostKeyBlob, exchangeHash, signature, out hostKey);
            if (sshException != null)
            {
                if (cngSecret != null)
                {
                    session.jqfij(LogLevel.Info, "Signature validation failed, possibly due to unsuitable key material deriver.");
                    // Sets jvlxd on the exception to this string before throwing. Failures on the
                    // HashSecretHasher path are thrown without it.
                    sshException.jvlxd = "MicrosoftKeyDeriver";
                }
                throw sshException;
            }
        }
    }
}
