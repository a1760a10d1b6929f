using System;

namespace draralor
{
    /// <summary>
    /// The packet state before the first NEWKEYS (RFC 4253 §6): no encryption, no MAC and no
    /// compression, in either direction. Its count starts at -1, so the first packet is number 0.
    /// </summary>
    internal class SshNoneState : cdheo
    {
        private int sequenceNumber = -1;

        public override int yuyrh
        {
            get { return sequenceNumber; }
        }

        /// <summary>
        /// The first block read of a packet.
        /// </summary>
        public override int xtjxg
        {
            get { return 8; }
        }

        public override int yqeje(byte[] buffer, int offset, int count)
        {
            return SshCipherReceiveState.CheckLength(kifgr.ReadInt32BigEndian(buffer, offset), 8, false, 0);
        }

        public override int qsfvu(byte[] buffer, int offset, int count)
        {
            return count;
        }

        public override int ailmj(ArraySegment<byte> packet, out byte[] payload)
        {
            sequenceNumber++;
            int length = SshCipherReceiveState.PayloadLength(packet.Array, packet.Offset, kifgr.ReadInt32BigEndian(packet.Array, packet.Offset));
            payload = new byte[length];
            Buffer.BlockCopy(packet.Array, packet.Offset + 5, payload, 0, length);
            return length;
        }

        public override int asvwi(byte[] payload, int length, byte[] packet)
        {
            sequenceNumber++;
            int padding = 8 - (length + 5) % 8;
            if (padding < 4)
                padding += 8;
            kifgr.yqbiq(packet, 0, length + padding + 1);
            packet[4] = (byte)padding;
            Buffer.BlockCopy(payload, 0, packet, 5, length);
            gksxd.pxdob(packet, length + 5, padding);
            return length + padding + 5;
        }
    }
}
