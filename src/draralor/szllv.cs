namespace draralor
{
    /// <summary>
    /// What the TLS 1.3 core hands over when the peer asks for an older version: the ClientHello
    /// it sent and the data it received, for the older-version core to replay.
    /// </summary>
    internal class szllv
    {
        private readonly dzieq<byte> clientHello;
        private readonly dzieq<byte> receivedData;

        public szllv(dzieq<byte> clientHello, dzieq<byte> receivedData)
        {
            this.clientHello = clientHello;
            this.receivedData = receivedData;
        }

        public dzieq<byte> ClientHello
        {
            get { return clientHello; }
        }

        public dzieq<byte> ReceivedData
        {
            get { return receivedData; }
        }
    }
}
