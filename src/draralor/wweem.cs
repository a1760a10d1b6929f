/*
 * Send-side base that places each payload five bytes into the packet buffer, leaving room for the
 * length and padding-length bytes. The payload is either copied or compressed with a compressor
 * that persists across packets. Compression is switched on by cmrdf or inherited from the replaced
 * send state, and the reading methods are unsupported here.
 */
using System;

namespace draralor
{
    internal abstract class wweem : lfnvv
    {
        private readonly utsrn compressor;

        private bool compressionActive;

        private bool headerWritten;

        public wweem(cdheo previousState, Rebex.Security.Cryptography.IHashTransform mac, int? compressionLevel) : base(previousState, mac)
        {
            if (compressionLevel.HasValue)
            {
                this.compressor = new utsrn(compressionLevel.Value);
                wweem previous = previousState as wweem;
                if (previous != null)
                {
                    // Only the active flag is inherited. The compressor itself is new, so the two
                    // leading bytes are written again on this state's first compressed packet.
                    this.compressionActive = previous.compressionActive;
                }
            }
        }

        public override void cmrdf()
        {
            if (this.compressor != null)
            {
                this.compressionActive = true;
            }
        }

        public override int yqeje(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override int qsfvu(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override int ailmj(ArraySegment<byte> packet, out byte[] payload)
        {
            throw new NotSupportedException();
        }

        protected int slhur(byte[] payload, int length, byte[] packet, int offset)
        {
            if (this.compressionActive)
            {
                try
                {
                    this.compressor.otcgv(payload, 0, length, gkzuu.aknmo);
                    // On the first compressed packet, two fixed bytes go at offset+5 and offset+6
                    // and compressed data follows, so the returned length counts those two bytes.
                    if (!this.headerWritten)
                    {
                        packet[offset + 5] = 120;
                        packet[offset + 6] = 156;
                        length = this.compressor.cadnh(packet, offset + 7, packet.Length - 7 - offset);
                        length += 2;
                        this.headerWritten = true;
                    }
                    else
                    {
                        length = this.compressor.cadnh(packet, offset + 5, packet.Length - 5 - offset);
                    }
                    // A single output call must finish the block; if the compressor is not left in
                    // state gnblk, the output did not fit in the remaining buffer. This exception
                    // is itself caught below and wrapped in another SshException.
                    if (this.compressor.sdnkk != elast.gnblk)
                    {
                        throw new Rebex.Net.SshException(usjdr.tueqi, "Error while compressing data.", new InvalidOperationException("Compressed block size too long."));
                    }
                }
                catch (Exception innerException)
                {
                    throw new Rebex.Net.SshException(usjdr.tueqi, "Error while compressing data.", innerException);
                }
            }
            else
            {
                System.Array.Copy(payload, 0, packet, offset + 5, length);
            }
            return length;
        }

        public override int xtjxg
        {
            // Send states always report 0.
            get
            {
                return 0;
            }
        }
    }
}
