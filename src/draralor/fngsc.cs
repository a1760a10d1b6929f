/*
 * Exception raised when a TLS 1.3 handshake must be downgraded. It carries the endpoint role, the
 * requested TLS version, the raw client hello bytes and the received data to replay. The
 * constructor rejects a default role and either byte sequence whose hgfpu flag is set. rmdnx
 * reports the fixed rrjlt category.
 */
using System;
using System.Runtime.Serialization;

namespace draralor
{
    internal class fngsc : vzywm
    {
        /// <summary>
        /// Unlike the role and the two byte sequences, the requested version is not checked.
        /// </summary>
        public fngsc(exokn endPointRole, fwocq requestedTlsVersion, dzieq<byte> clientHelloRawData, dzieq<byte> replayReceivedData) : base("TLS 1.3 - downgrade required.")
        {
            bool flag = endPointRole == default(exokn);
            if (flag)
            {
                throw new ArgumentException("endPointRole");
            }

            bool hgfpu = clientHelloRawData.hgfpu;
            if (hgfpu)
            {
                throw new ArgumentException("clientHelloRawData");
            }

            bool hgfpu2 = replayReceivedData.hgfpu;
            if (hgfpu2)
            {
                throw new ArgumentException("replayReceivedData");
            }

            this.ochul = endPointRole;
            this.vsmdb = requestedTlsVersion;
            this.ukrgs = replayReceivedData;
            this.cdota = clientHelloRawData;
        }

        /// <summary>
        /// The body is empty, so an instance created through deserialization keeps default values
        /// in all four properties.
        /// </summary>
        protected fngsc(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public dzieq<byte> cdota
        {
            get
            {
                return this.clientHelloRawData;
            }
            private set
            {
                this.clientHelloRawData = value;
            }
        }

        /// <summary>
        /// Every instance reports the same category, whatever its role or version.
        /// </summary>
        public override chlxb rmdnx
        {
            get
            {
                return chlxb.rrjlt;
            }
        }

        public exokn ochul
        {
            get
            {
                return this.endPointRole;
            }
            private set
            {
                this.endPointRole = value;
            }
        }

        public fwocq vsmdb
        {
            get
            {
                return this.requestedTlsVersion;
            }
            private set
            {
                this.requestedTlsVersion = value;
            }
        }

        public dzieq<byte> ukrgs
        {
            get
            {
                return this.replayReceivedData;
            }
            private set
            {
                this.replayReceivedData = value;
            }
        }

        private dzieq<byte> clientHelloRawData;

        private exokn endPointRole;

        private fwocq requestedTlsVersion;

        /// <summary>
        /// The same text is passed to the base constructor.
        /// </summary>
        public const string DowngradeRequiredMessage = "TLS 1.3 - downgrade required.";

        private dzieq<byte> replayReceivedData;
    }
}
