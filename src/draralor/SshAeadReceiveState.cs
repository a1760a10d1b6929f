using System;
using System.Security.Cryptography;

namespace draralor
{
    /// <summary>
    /// Receives packets protected by AES-GCM (RFC 5647 as OpenSSH uses it): the length is clear and
    /// authenticated, the invocation counter in the nonce grows by one per packet.
    /// </summary>
    internal class SshAeadReceiveState : netmq
    {
        private readonly blxyy cipher;
        private readonly byte[] nonceBuffer;
        private readonly byte[] associatedData = new byte[4];
        private long invocationCounter;
        private int packetLength;

        public SshAeadReceiveState(cdheo previousState, blxyy transform, byte[] nonce)
            : base(previousState, null, false)
        {
            cipher = transform;
            nonceBuffer = nonce;
            invocationCounter = kifgr.cdsvj(nonce, 4);
        }

        public override int xtjxg
        {
            get { return 4; }
        }

        public override int yqeje(byte[] buffer, int offset, int count)
        {
            packetLength = kifgr.ReadInt32BigEndian(buffer, offset);
            return SshCipherReceiveState.CheckLength(packetLength, 16, true, 16);
        }

        public override int qsfvu(byte[] buffer, int offset, int count)
        {
            return count;
        }

        public override int ailmj(ArraySegment<byte> packet, out byte[] payload)
        {
            byte[] buffer = packet.Array;
            int offset = packet.Offset;
            kifgr.mxdwn(nonceBuffer, 4, invocationCounter);
            invocationCounter++;
            cipher.zbxls(nonceBuffer);
            Buffer.BlockCopy(buffer, offset, associatedData, 0, 4);
            cipher.xudlt(associatedData);
            cipher.gkykt(buffer, offset + 4 + packetLength, 16);
            try
            {
                cipher.hyoqa(buffer, offset + 4, packetLength, buffer, offset + 4);
            }
            catch (CryptographicException ex)
            {
                throw new Rebex.Net.SshException(usjdr.MacError, "Message authentication code is not valid.", ex);
            }
            fhgdr();
            return hhjeo(packet, out payload, SshCipherReceiveState.PayloadLength(buffer, offset, packetLength));
        }

        public override void nqvcx()
        {
            cipher.Dispose();
            base.nqvcx();
        }
    }
}
