namespace draralor
{
    /// <summary>
    /// SSH_MSG_CHANNEL_REQUEST (RFC 4254 §5.4): the request type, want-reply, then its fields.
    /// </summary>
    internal class ChannelRequestMessage : ojmox
    {
        private readonly uint recipientChannel;
        private readonly string requestType;
        private readonly bool wantReply;
        private readonly object[] fields;

        public ChannelRequestMessage(uint recipientChannel, string requestType, bool wantReply, params object[] fields)
        {
            this.recipientChannel = recipientChannel;
            this.requestType = requestType;
            this.wantReply = wantReply;
            this.fields = fields;
        }

        public override void nqvsx(idvtn bufferWriter)
        {
            eeufy(bufferWriter, 98);
            surhb(bufferWriter, recipientChannel);
            eqhyn(bufferWriter, requestType);
            aisfn(bufferWriter, wantReply);
            syorb(bufferWriter, fields);
        }
    }
}
