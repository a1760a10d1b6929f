using System;

namespace draralor
{
    /// <summary>
    /// Receives packets protected by chacha20-poly1305@openssh.com (nzlrd sends them): the length
    /// is encrypted with the second half of the key, the body with the first, and Poly1305 covers
    /// both; the nonce is the sequence number.
    /// </summary>
    internal class SshChaChaReceiveState : netmq
    {
        private readonly byte[] headerKey = new byte[32];
        private readonly byte[] mainKey = new byte[32];
        private readonly byte[] nonce = new byte[12];
        private readonly byte[] length = new byte[4];
        private int packetLength;

        public SshChaChaReceiveState(cdheo previousState, byte[] key)
            : base(previousState, null, false)
        {
            Buffer.BlockCopy(key, 32, headerKey, 0, 32);
            Buffer.BlockCopy(key, 0, mainKey, 0, 32);
        }

        public override int xtjxg
        {
            get { return 4; }
        }

        /// <summary>
        /// Decrypts the length into a copy: the tag covers the encrypted bytes.
        /// </summary>
        public override int yqeje(byte[] buffer, int offset, int count)
        {
            kifgr.mxdwn(nonce, 4, yuyrh + 1);
            using (cshiv lengthCipher = cshiv.sdsei(headerKey, nonce, 0, dshes.cywyf))
                lengthCipher.jzrge(buffer, offset, 4, length, 0);
            packetLength = kifgr.ReadInt32BigEndian(length, 0);
            return SshCipherReceiveState.CheckLength(packetLength, 8, true, 16);
        }

        public override int qsfvu(byte[] buffer, int offset, int count)
        {
            return count;
        }

        public override int ailmj(ArraySegment<byte> packet, out byte[] payload)
        {
            byte[] buffer = packet.Array;
            int offset = packet.Offset;
            fhgdr();
            byte[] polyKey = new byte[32];
            using (cshiv keyCipher = cshiv.sdsei(mainKey, nonce, 0, dshes.cywyf))
                keyCipher.jzrge(polyKey, 0, 32, polyKey, 0);
            byte[] tag;
            using (Poly1305Base poly = Poly1305Base.Create((dzieq<byte>)polyKey))
            {
                poly.Process(buffer, offset, 4 + packetLength);
                tag = poly.GetHash();
            }
            if (!kifgr.uumwp(tag, 0, buffer, offset + 4 + packetLength, 16))
                throw new Rebex.Net.SshException(usjdr.MacError, "Message authentication code is not valid.");
            Buffer.BlockCopy(length, 0, buffer, offset, 4);
            using (cshiv bodyCipher = cshiv.sdsei(mainKey, nonce, 1, dshes.cywyf))
                bodyCipher.jzrge(buffer, offset + 4, packetLength, buffer, offset + 4);
            return hhjeo(packet, out payload, SshCipherReceiveState.PayloadLength(buffer, offset, packetLength));
        }
    }
}
