using System;

namespace draralor
{
    /// <summary>
    /// TLS secrets for offline decryption.
    /// </summary>
    internal class szllv
    {
        /// <summary>
        /// Only the ClientHello is required; the replay records are stored unchecked and may be
        /// null.
        /// </summary>
        public szllv(dzieq<byte> clientHelloRawData, dzieq<byte> replayRecordsData)
        {
            // Checks IsNull rather than comparing to null, so the argument check depends on
            // ByteView's own notion of null.
            if (clientHelloRawData.IsNull)
                throw new ArgumentNullException("clientHelloRawData");
            ClientHello = clientHelloRawData;
            ReceivedData = replayRecordsData;
        }

        /// <summary>
        /// ClientHello raw plaintext data.
        /// </summary>
        public dzieq<byte> ClientHello { get; private set; }

        /// <summary>
        /// Plaintext replay records, concatenated.
        /// </summary>
        public dzieq<byte> ReceivedData { get; private set; }

        /// <summary>
        /// Static, so every instance shares the same value from TlsDefaults.
        /// </summary>
        public static dzieq<byte> ClientRandom
        {
            get { return TlsDefaults.ClientRandom; }
        }

        public static dzieq<byte> ServerRandom
        {
            get { return TlsDefaults.ServerRandom; }
        }
    }

}
