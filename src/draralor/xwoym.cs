using System;
using System.IO;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace draralor
{
    /// <summary>
    /// Diffie-Hellman group exchange (RFC 4419): the server picks the prime, no smaller than
    /// the session's MinimumDiffieHellmanKeySize, then the exchange runs as with a fixed group.
    /// </summary>
    class xwoym : KeyExchange
    {
        private const int PreferredSize = 3072;
        private const int MaximumSize = 8192;
        private readonly HashingAlgorithmId hashAlgorithm;

        public xwoym(string hostKeyAlgorithm, HashingAlgorithmId hashAlgorithm) : base(hostKeyAlgorithm)
        {
            this.hashAlgorithm = hashAlgorithm;
        }

        public override void Negotiate(SshSession session, byte[] clientVersion, byte[] serverVersion, byte[] clientKexInit, byte[] serverKexInit, out SecretHasher sharedSecret, out byte[] exchangeHash, out SshPublicKey hostKey)
        {
            session.jqfij(LogLevel.Debug, "Negotiating key.");
            int minimum = session.Parameters.MinimumDiffieHellmanKeySize;
            int preferred = Math.Max(minimum, PreferredSize);
            session.fgyyb(new fkywi(minimum, preferred, MaximumSize), true);

            byte[] message = session.offsj(jlcog.pburq);
            iqdng group = new iqdng(message, 0, message.Length, EncodingTools.ASCII);
            byte[] prime = group.srjft();
            byte[] generator = group.qkvjf();
            byte[] clientValue;
            byte[] hostKeyBlob;
            byte[] serverValue;
            byte[] signature;
            using (AsymmetricKeyAlgorithm key = new AsymmetricKeyAlgorithm())
            {
                key.ImportKey(new DiffieHellmanParameters { P = prime, G = generator });
                session.jtfjw(LogLevel.Info, "Using {0}-bit Diffie-Hellman prime (minimum allowed size is {1} bits).", key.KeySize, minimum);
                if (key.KeySize < minimum)
                    throw new SshException(usjdr.KeyExchangeFailed, licmh.cubxy("The server's Diffie-Hellman prime is too small ({0} bits).", key.KeySize));

                clientValue = ToUnsigned(key.pupwm());
                session.fgyyb(new pjtnc(clientValue), true);

                message = session.offsj(jlcog.pburq);
                dpwdp reply = new dpwdp(message, 0, message.Length, EncodingTools.ASCII);
                signature = reply.xrzlc();
                hostKeyBlob = reply.zyfem();
                serverValue = reply.byqhz();
                sharedSecret = new HashSecretHasher(hashAlgorithm, ToUnsigned(key.zssij(serverValue)));
            }

            session.jqfij(LogLevel.Debug, "Validating signature.");
            MemoryStream memoryStream = new MemoryStream();
            WriteBlob(memoryStream, clientVersion);
            WriteBlob(memoryStream, serverVersion);
            WriteBlob(memoryStream, clientKexInit);
            WriteBlob(memoryStream, serverKexInit);
            WriteBlob(memoryStream, hostKeyBlob);
            WriteInt32(memoryStream, minimum);
            WriteInt32(memoryStream, preferred);
            WriteInt32(memoryStream, MaximumSize);
            WriteBlob(memoryStream, prime);
            WriteBlob(memoryStream, generator);
            WriteBlob(memoryStream, clientValue);
            WriteBlob(memoryStream, serverValue);
            exchangeHash = sharedSecret.Hash(memoryStream.ToArray(), null);
            SshException sshException = VerifyServerSignature(hostKeyBlob, exchangeHash, signature, out hostKey);
            if (sshException != null)
                throw sshException;
        }
    }
}
