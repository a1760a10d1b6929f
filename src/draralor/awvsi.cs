/*
 * Builds outgoing block-cipher packets. Each payload is copied or compressed into place and framed
 * with a length, a padding-length byte and padding up to whole cipher blocks. It then gets a MAC
 * over the plaintext and sequence number and is encrypted in place, with the MAC left after the
 * ciphertext. In CBC mode each call first writes a separate fixed-payload packet into the same
 * buffer.
 */
using Rebex.Security.Cryptography;
using System;
using System.Security.Cryptography;

namespace draralor
{
    internal class awvsi : wweem
    {
        private readonly ICryptoTransform cipher;

        private readonly int blockSize;

        private readonly int macSize;

        private readonly byte[] ignoreMessage;

        public awvsi(cdheo previousState, IHashTransform mac, ICryptoTransform transform, CipherMode mode, int? compressionLevel) : base(previousState, mac, compressionLevel)
        {
            if (mode == CipherMode.CBC)
            {
                // Fixed payload whose first byte is 2 and whose other four bytes are zero; it is
                // allocated only in CBC mode, and asvwi checks for its presence.
                this.ignoreMessage = new byte[5];
                this.ignoreMessage[0] = 2;
            }
            this.cipher = transform;
            this.macSize = mac.HashSize / 8;
            // A transform reporting a smaller block size, such as 1, still gets 8-byte padding
            // alignment.
            this.blockSize = Math.Max(cipher.InputBlockSize, 8);
        }

        public override int asvwi(byte[] payload, int length, byte[] packet)
        {
            int offset = 0;
            if (this.ignoreMessage != null)
            {
                offset = amxxs(this.ignoreMessage, 5, packet, offset);
            }
            return amxxs(payload, length, packet, offset);
        }

        private int amxxs(byte[] payload, int length, byte[] packet, int offset)
        {
            length = this.slhur(payload, length, packet, offset);
            int packetSize = this.gxszj(packet, offset, length);
            // The MAC is computed over the plaintext before encryption and advances the sequence
            // number, so the extra CBC packet consumes one number too.
            byte[] hash = this.zxcxs(packet, offset, packetSize);
            Buffer.BlockCopy(hash, 0, packet, offset + packetSize, hash.Length);
            this.cipher.TransformBlock(packet, offset, packetSize, packet, offset);
            return offset + packetSize + this.macSize;
        }

        private int gxszj(byte[] packet, int offset, int length)
        {
            // With blockSize 16 and length 10: num = (14/16 + 1) * 16 = 16 and num2 = 1, which is
            // below 4, so num becomes 32 and num2 17. The written length is 10 + 17 + 1 = 28,
            // which is num minus the four length bytes.
            int num = (((length + 5 - 1) / this.blockSize) + 1) * this.blockSize;
            int num2 = num - length - 5;
            if (num2 < 4)
            {
                num += this.blockSize;
                num2 += this.blockSize;
            }
            int num3 = length + num2 + 1;
            if (num3 > 16777215)
            {
                throw new Rebex.Net.SshException(usjdr.jshdu, licmh.cubxy("Attempt to send a packet that is too long - {0} bytes.", new object[] { num3 }));
            }
            kifgr.yqbiq(packet, offset, num3);
            packet[offset + 4] = (byte)num2;
            gksxd.pxdob(packet, offset + length + 5, num2);
            return num;
        }

        public override void nqvcx()
        {
            this.cipher.Dispose();
            base.nqvcx();
        }
    }
}
