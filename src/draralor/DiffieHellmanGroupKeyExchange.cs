/*
 * Runs one Diffie-Hellman group key exchange on a session. It loads the parameters for the given
 * group number into a key object, sends the unsigned bytes from pupwm in a jlopc packet, reads the
 * reply, and builds a HashSecretHasher from the bytes zssij returns for the remote value. That
 * hasher then hashes the length-prefixed handshake fields into the exchange hash. The base class
 * checks that hash against the server's signature and host key.
 */
using System;
using System.IO;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace draralor
{
    class DiffieHellmanGroupKeyExchange : KeyExchange
    {
        private readonly int group;
        private readonly HashingAlgorithmId hashAlgorithm;

        public DiffieHellmanGroupKeyExchange(int group, string hostKeyAlgorithm, HashingAlgorithmId hashAlgId) : base(hostKeyAlgorithm)
        {
            this.group = group;
            this.hashAlgorithm = hashAlgId;
        }

        public override void Negotiate(SshSession session, byte[] clientVersion, byte[] serverVersion, byte[] clientKexInit, byte[] serverKexInit, out SecretHasher sharedSecret, out byte[] exchangeHash, out SshPublicKey hostKey)
        {
            session.jqfij(LogLevel.Debug, "Negotiating key.");
            AsymmetricKeyAlgorithm a = new AsymmetricKeyAlgorithm();
            byte[] unsignedByteArray;
            byte[] signature;
            byte[] hostKeyBlob;
            byte[] remotePublicKey;
            try
            {
                DiffieHellmanParameters parameters = AsymmetricKeyAlgorithm.wenuu(group);
                a.ImportKey(parameters);

                int minKeyBits = session.Parameters.MinimumDiffieHellmanKeySize;
                int keyBits = a.KeySize;
                session.jtfjw(LogLevel.Info, "Using {0}-bit Diffie-Hellman prime (minimum allowed size is {1} bits).", keyBits, minKeyBits);

                // ToUnsigned prepends a zero byte when the first byte has its top bit set. This
                // same unsigned array is later written into the exchange hash, so what is sent and
                // what is hashed stay identical.
                unsignedByteArray = KeyExchange.ToUnsigned(a.pupwm());
                jlopc packet = new jlopc(unsignedByteArray);
                session.fgyyb(packet, true);

                byte[] array2 = session.offsj(jlcog.pburq);
                oktby reader = new oktby(array2, 0, array2.Length, EncodingTools.ASCII);
                // The read calls must follow the reply's field order: signature, then host key
                // blob, then remote value. Reordering them would assign the fields to the wrong
                // variables.
                signature = reader.xrzlc();
                hostKeyBlob = reader.zyfem();
                remotePublicKey = reader.byqhz();

                byte[] unsignedData2 = KeyExchange.ToUnsigned(a.zssij(remotePublicKey));
                sharedSecret = new HashSecretHasher(hashAlgorithm, unsignedData2);
            }
            finally
            {
                // The finally block releases the key object even when sending, reading or deriving
                // throws. The secret hasher was built from a byte array, not from this object.
                if (a != null)
                {
                    ((IDisposable)a).Dispose();
                }
            }
            session.jqfij(LogLevel.Debug, "Validating signature.");
            MemoryStream memoryStream = new MemoryStream();
            // The seven fields go in a fixed order, each as a 4-byte big-endian length followed by
            // its bytes. Any change to the order or content changes the hash, and the server's
            // signature then no longer matches.
            KeyExchange.WriteBlob(memoryStream, clientVersion);
            KeyExchange.WriteBlob(memoryStream, serverVersion);
            KeyExchange.WriteBlob(memoryStream, clientKexInit);
            KeyExchange.WriteBlob(memoryStream, serverKexInit);
            KeyExchange.WriteBlob(memoryStream, hostKeyBlob);
            KeyExchange.WriteBlob(memoryStream, unsignedByteArray);
            KeyExchange.WriteBlob(memoryStream, remotePublicKey);
            exchangeHash = sharedSecret.Hash(memoryStream.ToArray(), null);
            // A bad signature comes back as an exception, which is thrown here. A host key
            // algorithm mismatch is thrown inside the call itself.
            SshException sshException = VerifyServerSignature(hostKeyBlob, exchangeHash, signature, out hostKey);
            if (sshException != null)
            {
                throw sshException;
            }
        }
    }
}
