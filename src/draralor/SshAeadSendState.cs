/*
 * Frames and encrypts outgoing SSH packets with an authenticated cipher that needs no separate
 * MAC, so the base class gets a null MAC. Each asvwi call pads the packet and passes the
 * invocation counter to kifgr.mxdwn with the nonce buffer. It then feeds the 4-byte prefix as
 * associated data, encrypts the rest in place and counts 16 extra bytes after it.
 */
namespace draralor
{
    internal class SshAeadSendState : wweem
    {
        private readonly ioimn cipher;
        private readonly int blockSize;
        private readonly byte[] nonceBuffer;
        private readonly byte[] associatedData;
        private long invocationCounter;

        public SshAeadSendState(cdheo previousState, ioimn transform, byte[] nonce, int? compressionLevel)
            : base(previousState, null, compressionLevel)
        {
            cipher = transform;
            // Padding uses blocks of at least 8 bytes even when the cipher's own input block is
            // smaller.
            blockSize = System.Math.Max(cipher.InputBlockSize, 8);
            nonceBuffer = nonce;
            invocationCounter = kifgr.cdsvj(nonce, 4);
            associatedData = new byte[4];
        }

        public override int asvwi(byte[] payload, int length, byte[] packet)
        {
            length = slhur(payload, length, packet, 0);

            int num = AddPadding(packet, length);
            kifgr.mxdwn(nonceBuffer, 4, invocationCounter);
            // Incremented after each packet so that no two packets share a nonce value.
            invocationCounter++;
            cipher.zbxls(nonceBuffer);
            System.Array.Copy(packet, 0, associatedData, 0, 4);
            cipher.xudlt(associatedData);
            // The 4-byte prefix stays unencrypted; the cipher only receives it as associated data,
            // above.
            num = cipher.hyoqa(packet, 4, num, packet, 4);
            cipher.braut(packet, 4 + num);
            fhgdr();
            return num + 4 + 16;
        }

        private int AddPadding(byte[] packet, int payloadLength)
        {
            // Example with blockSize 16: payloadLength 29 gives num 32 and num2 2, which is below
            // the minimum of 4. Both grow by 16, to 48 and 18, and num3 is then 48, the same as
            // num.
            int num = (payloadLength / blockSize + 1) * blockSize;

            int num2 = num - payloadLength - 1;
            if (num2 < 4)
            {
                num += blockSize;
                num2 += blockSize;
            }

            int num3 = payloadLength + num2 + 1;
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
