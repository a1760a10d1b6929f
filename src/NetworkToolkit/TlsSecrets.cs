using System;

namespace NetworkToolkit
{
    /// <summary>
    /// TLS secrets for offline decryption.
    /// </summary>
    internal class TlsSecrets
    {
        /// <summary>
        /// Only the ClientHello is required; the replay records are stored unchecked and may be
        /// null.
        /// </summary>
        public TlsSecrets(ByteView<byte> clientHelloRawData, ByteView<byte> replayRecordsData)
        {
            // Checks IsNull rather than comparing to null, so the argument check depends on
            // ByteView's own notion of null.
            if (clientHelloRawData.IsNull)
                throw new ArgumentNullException("clientHelloRawData");
            ClientHelloRawData = clientHelloRawData;
            ReplayRecordsData = replayRecordsData;
        }

        /// <summary>
        /// ClientHello raw plaintext data.
        /// </summary>
        public ByteView<byte> ClientHelloRawData { get; private set; }

        /// <summary>
        /// Plaintext replay records, concatenated.
        /// </summary>
        public ByteView<byte> ReplayRecordsData { get; private set; }

        /// <summary>
        /// Static, so every instance shares the same value from TlsDefaults.
        /// </summary>
        public static ByteView<byte> ClientRandom
        {
            get { return TlsDefaults.ClientRandom; }
        }

        public static ByteView<byte> ServerRandom
        {
            get { return TlsDefaults.ServerRandom; }
        }
    }

}
