/*
 * Base class for key exchange methods. Each subclass implements Negotiate and uses the shared
 * helpers to encode exchange-hash fields as length-prefixed big-endian data and to make byte
 * arrays unsigned. Subclasses also use it to check the server's host key and signature against the
 * host key algorithm name given to the constructor.
 */
using System;
using System.IO;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace draralor
{
    abstract class KeyExchange
    {
        private readonly string hostKeyAlgorithm;

        public abstract void Negotiate(SshSession session, byte[] clientVersion, byte[] serverVersion, byte[] clientKexInit, byte[] serverKexInit, out SecretHasher sharedSecret, out byte[] exchangeHash, out SshPublicKey hostKey);

        public KeyExchange(string hostKeyAlgorithm)
        {
            this.hostKeyAlgorithm = hostKeyAlgorithm;
        }

        protected static void WriteBlob(Stream stream, byte[] data)
        {
            // Writes a 4-byte big-endian length and then the bytes. For example, a 5-byte array
            // becomes 00 00 00 05 followed by its data. A null array throws before anything is
            // written.
            byte[] bytes = BitConverter.GetBytes(data.Length);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes, 0, bytes.Length);
            }
            stream.Write(bytes, 0, bytes.Length);
            stream.Write(data, 0, data.Length);
        }

        protected static void WriteInt32(Stream stream, int value)
        {
            // Uses the same 4-byte big-endian form without trailing data: 258 becomes 00 00 01 02.
            byte[] bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes, 0, bytes.Length);
            }
            stream.Write(bytes, 0, bytes.Length);
        }

        protected SshException VerifyServerSignature(byte[] hostKeyBlob, byte[] exchangeHash, byte[] signature, out SshPublicKey hostKey)
        {
            bool result;
            SshHostKeyAlgorithm expectedAlgorithm = SshPublicKey.lucpe(this.hostKeyAlgorithm);
            SshHostKeyAlgorithm algorithm = expectedAlgorithm;
            // Certificate host keys are built from the blob as a certificate and skip the
            // algorithm comparison. Any other key must parse to exactly the expected algorithm, or
            // an exception is thrown at once.
            if (algorithm == SshHostKeyAlgorithm.Certificate)
            {
                Certificate cert = new Certificate(hostKeyBlob);
                hostKey = new SshPublicKey(cert);
            }
            else
            {
                hostKey = new SshPublicKey(hostKeyBlob);
                if (hostKey.KeyAlgorithm != expectedAlgorithm)
                {
                    throw new SshException(usjdr.ggrrk, "Host key algorithm mismatch.");
                }
            }
            // rwtql receives the constructor's algorithm name along with the hash and signature.
            if (hostKey.rwtql(exchangeHash, signature, this.hostKeyAlgorithm))
            {
                result = true;
            }
            else
            {
                result = false;
            }
            // A failed signature check is returned rather than thrown, so each caller decides when
            // to throw. A null return means the signature is valid.
            if (result == false)
            {
                return new SshException(usjdr.ggrrk, "Server signature is not valid.");
            }
            return null;
        }

        internal static byte[] ToUnsigned(byte[] data)
        {
            // Bytes are read as big-endian, so a first byte of 128 or more would mark a negative
            // value; in that case a zero byte is prepended, so {0x80, 0x01} becomes {0x00, 0x80,
            // 0x01}. Otherwise the same array is returned, not a copy. An empty array throws at
            // data[0].
            if (data[0] >= 128)
            {
                byte[] array = new byte[data.Length + 1];
                data.CopyTo(array, 1);
                return array;
            }
            return data;
        }
    }
}
