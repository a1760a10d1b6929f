/*
 * Frames, encrypts and MACs outgoing SSH packets using a block cipher and a separate hash
 * transform. asvwi pads the payload in place and encrypts everything after the 4-byte length
 * field. It then appends the MAC computed over the result.
 */
namespace draralor
{
    internal class SshCipherSendState : wweem
    {
        private readonly System.Security.Cryptography.ICryptoTransform cipher;
        private readonly int blockSize;
        private readonly int macLength;

        public SshCipherSendState(cdheo previousState, Rebex.Security.Cryptography.IHashTransform mac, System.Security.Cryptography.ICryptoTransform transform, int? compressionLevel)
            : base(previousState, mac, compressionLevel)
        {
            cipher = transform;
            // HashSize is given in bits: for example, 256 bits gives a 32-byte MAC.
            macLength = mac.HashSize / 8;
            blockSize = System.Math.Max(cipher.InputBlockSize, 8);
        }

        public override int asvwi(byte[] payload, int length, byte[] packet)
        {
            length = slhur(payload, length, packet, 0);

            int num = AddPadding(packet, length);
            cipher.TransformBlock(packet, 4, num, packet, 4);
            // The MAC is computed after encryption, over the length field and the ciphertext, so
            // swapping these two steps would change the bytes that are sent.
            byte[] array = zxcxs(packet, 0, 4 + num);
            array.CopyTo(packet, 4 + num);
            return 4 + num + macLength;
        }

        private int AddPadding(byte[] packet, int payloadLength)
        {
            int num = (payloadLength / blockSize + 1) * blockSize;

            int num2 = num - payloadLength - 1;
            if (num2 < 4)
            {
                num += blockSize;
                num2 += blockSize;
            }

            int num3 = payloadLength + num2 + 1;
            // 16777215 is the largest value that fits in 24 bits; num3 always equals num, the
            // block-aligned size.
            if (num3 > 16777215)
            {
                throw new Rebex.Net.SshException(usjdr.ProtocolError, licmh.cubxy("Attempt to send a packet that is too long - {0} bytes.", num3));
            }

            kifgr.yqbiq(packet, 0, num3);
            packet[4] = (byte)num2;
            gksxd.pxdob(packet, payloadLength + 5, num2);
            return num;
        }

        public override void nqvcx()
        {
            cipher.Dispose();
            base.nqvcx();
        }
    }
}
