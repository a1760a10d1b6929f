using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace draralor
{
    /// <summary>
    /// Receives packets protected by a cipher and a MAC: encrypt-and-MAC (RFC 4253 §6, the MAC over
    /// the plain packet) or encrypt-then-MAC (the length in clear, the MAC over the encrypted
    /// packet).
    /// </summary>
    internal class SshCipherReceiveState : netmq
    {
        private readonly ICryptoTransform cipher;
        private readonly int blockSize;
        private readonly int macLength;
        private readonly bool encryptThenMac;
        private int packetLength;

        public SshCipherReceiveState(cdheo previousState, IHashTransform mac, ICryptoTransform transform, bool encryptThenMac)
            : base(previousState, mac, false)
        {
            cipher = transform;
            macLength = mac.HashSize / 8;
            blockSize = Math.Max(cipher.InputBlockSize, 8);
            this.encryptThenMac = encryptThenMac;
        }

        /// <summary>
        /// Checks a packet length read from the wire and returns the bytes of the whole packet.
        /// </summary>
        internal static int CheckLength(int length, int blockSize, bool lengthInClear, int tagLength)
        {
            if (length < 5 || length > 256 * 1024 || (lengthInClear ? length : length + 4) % blockSize != 0)
                throw new Rebex.Net.SshException(usjdr.ProtocolError, "Invalid packet length.");
            return 4 + length + tagLength;
        }

        /// <summary>
        /// Gets the payload length of a decoded packet from its length and padding length.
        /// </summary>
        internal static int PayloadLength(byte[] buffer, int offset, int packetLength)
        {
            int length = packetLength - buffer[offset + 4] - 1;
            if (length < 0)
                throw new Rebex.Net.SshException(usjdr.ProtocolError, "Invalid packet padding.");
            return length;
        }

        public override int xtjxg
        {
            get { return encryptThenMac ? 4 : blockSize; }
        }

        public override int yqeje(byte[] buffer, int offset, int count)
        {
            if (!encryptThenMac)
                cipher.TransformBlock(buffer, offset, blockSize, buffer, offset);
            packetLength = kifgr.ReadInt32BigEndian(buffer, offset);
            return CheckLength(packetLength, blockSize, encryptThenMac, macLength);
        }

        /// <summary>
        /// Decrypts the rest of an encrypt-and-MAC packet, whose MAC needs the plain bytes.
        /// </summary>
        public override int qsfvu(byte[] buffer, int offset, int count)
        {
            if (!encryptThenMac)
                cipher.TransformBlock(buffer, offset + blockSize, 4 + packetLength - blockSize, buffer, offset + blockSize);
            return count;
        }

        public override int ailmj(ArraySegment<byte> packet, out byte[] payload)
        {
            byte[] buffer = packet.Array;
            int offset = packet.Offset;
            byte[] hash = zxcxs(buffer, offset, 4 + packetLength);
            if (!kifgr.uumwp(hash, 0, buffer, offset + 4 + packetLength, macLength))
                throw new Rebex.Net.SshException(usjdr.MacError, "Message authentication code is not valid.");
            if (encryptThenMac)
                cipher.TransformBlock(buffer, offset + 4, packetLength, buffer, offset + 4);
            return hhjeo(packet, out payload, SshCipherReceiveState.PayloadLength(buffer, offset, packetLength));
        }

        public override void nqvcx()
        {
            cipher.Dispose();
            base.nqvcx();
        }
    }
}
