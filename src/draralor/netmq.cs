/*
 * Receive-side base that turns a decrypted packet body into its payload. It either copies the
 * bytes after the five-byte header or feeds them through a decompressor kept across packets.
 * Decompression starts after cmrdf, or immediately if the replaced state had already started it.
 * Building outgoing packets is not supported.
 */
using Rebex.Security.Cryptography;
using System;

namespace draralor
{
    internal abstract class netmq : lfnvv
    {
        private readonly dzbba decompressor;

        private bool decompressionActive;

        private byte[] outputBuffer = new byte[0];

        private bool headerSkipped;

        public netmq(cdheo previousState, IHashTransform mac, bool zlib) : base(previousState, mac)
        {
            if (zlib)
            {
                this.decompressor = new dzbba();
                netmq previous = previousState as netmq;
                if (previous != null)
                {
                    this.decompressionActive = previous.decompressionActive;
                }
            }
        }

        public override void cmrdf()
        {
            if (this.decompressor != null)
            {
                this.decompressionActive = true;
            }
        }

        protected int hhjeo(ArraySegment<byte> packet, out byte[] payload, int length)
        {
            if (!this.decompressionActive)
            {
                if (this.outputBuffer.Length < length)
                {
                    // Operator precedence makes this (length + 8191) & -4096, which rounds up to a
                    // multiple of 4096 with spare room: length 5000 gives 12288. The buffer is
                    // reused, so the returned array holds valid data only until the next call and
                    // may be longer than the returned count.
                    this.outputBuffer = new byte[length + 8191 & -4096];
                }
                Buffer.BlockCopy(packet.Array, packet.Offset + 5, this.outputBuffer, 0, length);
                payload = this.outputBuffer;
                return length;
            }

            try
            {
                // The first compressed packet of this state starts with two bytes that are skipped
                // before inflating. A new state gets a fresh decompressor with headerSkipped
                // false, so it skips them again.
                if (!this.headerSkipped)
                {
                    this.decompressor.otcgv(packet.Array, packet.Offset + 7, length - 2, gkzuu.vdkbc);
                    this.headerSkipped = true;
                }
                else
                {
                    this.decompressor.otcgv(packet.Array, packet.Offset + 5, length, gkzuu.vdkbc);
                }
                int written = 0;
                // Reads output until the decompressor reports state gnblk. A full buffer is grown
                // the same way as above, so 4096 bytes become 8192, and the data so far is copied
                // over.
                while (true)
                {
                    written += this.decompressor.cadnh(this.outputBuffer, written, this.outputBuffer.Length - written);
                    if (this.decompressor.sdnkk == elast.gnblk)
                    {
                        payload = this.outputBuffer;
                        return written;
                    }
                    if (written == this.outputBuffer.Length)
                    {
                        byte[] array = this.outputBuffer;
                        this.outputBuffer = new byte[written + 8191 & -4096];
                        Buffer.BlockCopy(array, 0, this.outputBuffer, 0, written);
                    }
                }
            }
            catch (Exception innerException)
            {
                throw new Rebex.Net.SshException(usjdr.hfsgo, "Error while decompressing data.", innerException);
            }
        }

        public override int asvwi(byte[] payload, int length, byte[] packet)
        {
            throw new NotSupportedException();
        }
    }
}
