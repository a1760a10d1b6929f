using System;
using System.IO;


namespace draralor
{
    /// <summary>
    /// Stream doing compression or decompression.
    /// </summary>
    /// <exclude/>
    internal class CompressionStream : azqtu
    {
        /// <summary>
        /// One instance works in one direction: a compressing stream accepts only Write and a
        /// decompressing one only Read. Closing this stream also closes the inner stream.
        /// </summary>
        private readonly Stream innerStream; // Inner stream.
        private readonly byte[] workBuffer; // Processing buffer.
        private readonly gbwnn codec; // Compression / decompression stream.
        private readonly bool compressing; // Compression or decompression switch.

        private bool closed; // Closed flag.


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="inner">Destination stream.</param>
        /// <param name="compress">True for compression, false for decompression.</param>
        /// <param name="compressionLevel">Compression level.</param>
        public CompressionStream(Stream inner, bool compress, int compressionLevel)
        {
            compressing = compress;
            // The 49152 bytes (48 × 1024) serve both as the read chunk from the inner stream and
            // as the drain buffer for codec output.
            workBuffer = new byte[49152];
            innerStream = inner;

            if (compressing)
                codec = new utsrn(compressionLevel);

            else
                codec = new dzbba();
        }


        /// <summary>
        /// Constructor with default compression level.
        /// </summary>
        /// <param name="inner">Destination stream.</param>
        /// <param name="compress">True for compression, false for decompression.</param>
        public CompressionStream(Stream inner, bool compress) : this(inner, compress, 6)
        {
        }


        /// <summary>
        /// Gets a value indicating whether the current stream supports reading.
        /// </summary>
        /// <value>True if data is being decompressed, false otherwise.</value>
        public override bool CanRead { get { return !compressing; } }


        /// <summary>
        /// Gets a value indicating whether the current stream supports seeking.
        /// </summary>
        /// <value>Always false.</value>
        public override bool CanSeek { get { return false; } }


        /// <summary>
        /// Gets a value indicating whether the current stream supports writing.
        /// </summary>
        /// <value>True if data is being compressed, false otherwise.</value>
        public override bool CanWrite { get { return compressing; } }


        /// <summary>
        /// Gets the length in bytes of the stream.
        /// </summary>
        /// <value>Not supported.</value>
        public override long Length { get { throw new NotSupportedException(); } }


        /// <summary>
        /// Gets or sets the position within the current stream.
        /// </summary>
        /// <value>Not supported.</value>
        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }



        /// <summary>
        /// Sets the position within the current stream.
        /// </summary>
        /// <param name="offset">A byte offset relative to the origin parameter.</param>
        /// <param name="origin">A value of type SeekOrigin indicating the reference point used to obtain the new position.</param>
        /// <returns>Not supported.</returns>
        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Sets the length of the current stream.
        /// </summary>
        /// <param name="value">The desired length of the current stream in bytes.</param>
        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
        /// </summary>
        /// <param name="buffer">An array of bytes where buffer[offset] .. buffer[offset + count - 1] is a buffer for decompressed data.</param>
        /// <param name="offset">The byte offset in buffer at which to begin reading.</param>
        /// <param name="count">The number of bytes to be read.</param>
        /// <returns>The total number of bytes read into the buffer.</returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int n;

            if (compressing)
                throw new NotSupportedException();

            // A zero count returns before touching the inner stream or the codec.
            if (count == 0)
                return 0;

            do
            {
                switch (codec.sdnkk)
                {
                    // In this state the method reads and discards up to two chunks from the inner
                    // stream and always reports end of data.
                    case elast.njmll:

                        n = innerStream.Read(workBuffer, 0, workBuffer.Length);
                        if (n > 0)
                            n = innerStream.Read(workBuffer, 0, workBuffer.Length);

                        return 0;


                    case elast.gnblk:

                        n = innerStream.Read(workBuffer, 0, workBuffer.Length);

                        // An empty read from the inner stream ends output with 0 without
                        // consulting the codec again.
                        if (n == 0)
                            return 0;

                        // Fed input may move the codec to another state, so the loop rechecks the
                        // state instead of reading again.
                        codec.otcgv(workBuffer, 0, n, gkzuu.vdkbc);
                        continue;


                    case elast.ampam:

                        // A zero result loops back to recheck the codec state.
                        n = codec.cadnh(buffer, offset, count);
                        if (n > 0)
                            return n;

                        continue;

                    default:
                        continue;
                }
            } while (true);
        }


        /// <summary>
        /// Writes a sequence of bytes to the current stream and advances the current position within this stream by the number of bytes written.
        /// </summary>
        /// <param name="buffer">An array of bytes. This method copies count bytes from buffer to the stream.</param>
        /// <param name="offset">The byte offset in buffer at which to begin copying bytes.</param>
        /// <param name="count">The number of bytes to be written to the current stream.</param>
        /// <exception cref="System.NotSupportedException">The stream is in decompression mode.</exception>
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!compressing)
                throw new NotSupportedException();

            // Each write drains codec output to the inner stream at once, so no pending output is
            // left between calls.
            codec.otcgv(buffer, offset, count, gkzuu.vdkbc);
            FlushOutput();
        }


        /// <summary>
        /// Flushes data to underlying stream.
        /// </summary>
        public override void Flush()
        {
            if (compressing)
            {
                // Empty input in the aknmo mode pushes buffered data out. In decompression mode
                // Flush does nothing, and the inner stream itself is not flushed here.
                codec.otcgv(workBuffer, 0, 0, gkzuu.aknmo);
                FlushOutput();
            }
        }


        // Flushes all output from the compression stream onto the inner stream.
        private void FlushOutput()
        {
            int n;

            while (codec.sdnkk == elast.ampam)
            {
                // Each pass reuses workBuffer, and a zero result retries while the state still
                // reports output.
                n = codec.cadnh(workBuffer, 0, workBuffer.Length);

                if (n <= 0)
                    continue;

                innerStream.Write(workBuffer, 0, n);
            }
        }


        // Finishes the compression / decompression task and closes the inner stream.
        protected override void rzymi()
        {
            base.rzymi();

            // closed is set before the final benes pass, so repeated closes finish compression
            // only once, even if that pass throws.
            if (compressing && !closed)
            {
                closed = true;
                codec.otcgv(workBuffer, 0, 0, gkzuu.benes);
                FlushOutput();
            }

            // The inner stream is closed on every call and in both modes.
            innerStream.Close();
        }
    }
}
