using System;
using System.IO;
using System.IO.Compression;

namespace draralor
{
    /// <summary>
    /// zlib (RFC 1950) compressor.
    /// </summary>
    internal class utsrn : gbwnn
    {
        private readonly MemoryStream output = new MemoryStream();
        private readonly ZLibStream zlib;
        private int readPosition;
        private bool finished;

        /// <param name="compressionLevel">0 (none) to 9 (smallest).</param>
        public utsrn(int compressionLevel)
        {
            zlib = new ZLibStream(output, new ZLibCompressionOptions { CompressionLevel = compressionLevel }, true);
        }

        public elast sdnkk
        {
            get { return output.Length > readPosition ? elast.ampam : finished ? elast.njmll : elast.gnblk; }
        }

        public void otcgv(byte[] buffer, int offset, int count, gkzuu flush)
        {
            if (finished)
                throw new InvalidOperationException("The compressed stream has ended.");
            zlib.Write(buffer, offset, count);
            if (flush == gkzuu.aknmo)
            {
                zlib.Flush();
            }
            else if (flush == gkzuu.benes)
            {
                zlib.Dispose();
                finished = true;
            }
        }

        public int cadnh(byte[] buffer, int offset, int count)
        {
            int n = Math.Min(count, (int)output.Length - readPosition);
            Buffer.BlockCopy(output.GetBuffer(), readPosition, buffer, offset, n);
            readPosition += n;
            if (readPosition == output.Length)
            {
                output.SetLength(0);
                readPosition = 0;
            }
            return n;
        }
    }
}
