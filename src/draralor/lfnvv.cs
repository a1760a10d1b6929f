/*
 * Carries the packet sequence number over from the state it replaces. It computes each packet's
 * MAC with the supplied hash transform over the four-byte sequence number followed by the packet
 * bytes.
 */
using Rebex.Security.Cryptography;

namespace draralor
{
    internal abstract class lfnvv : cdheo
    {
        private int sequenceNumber;

        private readonly IHashTransform mac;

        private readonly byte[] sequenceBuffer = new byte[4];

        public lfnvv(cdheo previousState, IHashTransform mac)
        {
            this.sequenceNumber = previousState.yuyrh;
            this.mac = mac;
        }

        /// <summary>
        /// Advances the sequence number without computing a MAC, for states that authenticate
        /// packets another way.
        /// </summary>
        protected void fhgdr()
        {
            this.sequenceNumber++;
        }

        protected byte[] zxcxs(byte[] buffer, int offset, int count)
        {
            // The increment comes first, so if the previous state reported 3, this MAC covers
            // sequence 4 and yuyrh then reads 4.
            this.sequenceNumber++;
            kifgr.yqbiq(this.sequenceBuffer, 0, this.sequenceNumber);
            this.mac.Reset();
            this.mac.Process(this.sequenceBuffer, 0, 4);
            this.mac.Process(buffer, offset, count);
            return this.mac.GetHash();
        }

        public override void nqvcx()
        {
            if (this.mac != null)
            {
                this.mac.Dispose();
            }

            base.nqvcx();
        }

        public override int yuyrh
        {
            get
            {
                return this.sequenceNumber;
            }
        }
    }
}
