using System;
using System.IO;
using System.IO.Compression;

namespace draralor
{
    /// <summary>
    /// zlib (RFC 1950) decompressor.
    /// </summary>
    internal class dzbba : gbwnn
    {
        private readonly InputStream input = new InputStream();
        private readonly ZLibStream zlib;
        private elast state = elast.gnblk;

        public dzbba()
        {
            zlib = new ZLibStream(input, System.IO.Compression.CompressionMode.Decompress);
        }

        public elast sdnkk
        {
            get { return state; }
        }

        public void otcgv(byte[] buffer, int offset, int count, gkzuu flush)
        {
            input.Add(buffer, offset, count);
            if (state != elast.njmll)
                state = elast.ampam;
        }

        public int cadnh(byte[] buffer, int offset, int count)
        {
            if (state != elast.ampam)
                return 0;
            int n = zlib.Read(buffer, offset, count);
            // Nothing more came out: either all input is used up, or the stream has ended and
            // the rest of the input lies beyond it.
            if (n == 0)
                state = input.Available > 0 ? elast.njmll : elast.gnblk;
            return n;
        }

        /// <summary>
        /// The input pushed so far; reading returns 0 while it is used up.
        /// </summary>
        private sealed class InputStream : Stream
        {
            private byte[] data = new byte[0];
            private int position;

            public int Available
            {
                get { return data.Length - position; }
            }

            public void Add(byte[] buffer, int offset, int count)
            {
                byte[] joined = new byte[Available + count];
                Buffer.BlockCopy(data, position, joined, 0, Available);
                Buffer.BlockCopy(buffer, offset, joined, Available, count);
                data = joined;
                position = 0;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int n = Math.Min(count, Available);
                Buffer.BlockCopy(data, position, buffer, offset, n);
                position += n;
                return n;
            }

            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return false; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        }
    }
}
