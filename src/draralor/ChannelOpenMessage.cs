namespace draralor
{
    /// <summary>
    /// SSH_MSG_CHANNEL_OPEN (RFC 4254 §5.1).
    /// </summary>
    internal class ChannelOpenMessage : ojmox
    {
        private readonly string channelType;
        private readonly uint senderChannel;
        private readonly uint initialWindowSize;
        private readonly uint maxPacketSize;

        public ChannelOpenMessage(string channelType, uint senderChannel, uint initialWindowSize, uint maxPacketSize)
        {
            this.channelType = channelType;
            this.senderChannel = senderChannel;
            this.initialWindowSize = initialWindowSize;
            this.maxPacketSize = maxPacketSize;
        }

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 90);
            eqhyn(bufferWriter, channelType);
            surhb(bufferWriter, senderChannel);
            surhb(bufferWriter, initialWindowSize);
            surhb(bufferWriter, maxPacketSize);
        }
    }
}
