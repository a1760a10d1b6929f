namespace draralor
{
    using System;
    using System.IO;
    

    /// <summary>
    /// Stream whose members are implemented by a set of delegates.
    /// </summary>
    internal class arauw : azqtu
    {
        /// <summary>
        /// Stream methods mapping structure.
        /// </summary>
        public class bcf
        {
            /// <summary>
            /// Function to implement <see cref="Stream.Flush"/>.
            /// </summary>
            public Action pugdn { get; set; }

            /// <summary>
            /// Function to implement <see cref="Stream.Seek"/>.
            /// </summary>
            public Func<long, SeekOrigin, long> dvvby { get; set; }

            /// <summary>
            /// Function to implement <see cref="Stream.SetLength"/>.
            /// </summary>
            public Action<long> qyvod { get; set; }

            /// <summary>
            /// Function to implement <see cref="Stream.Read"/>.
            /// </summary>
            public Func<byte[], int, int, int> qpwey { get; set; }

            /// <summary>
            /// Function to implement <see cref="Stream.Write"/>.
            /// </summary>
            public Action<byte[], int, int> sxyvc { get; set; }

            /// <summary>
            /// Function to implement <see cref="Stream.CanRead"/>.
            /// </summary>
            public Func<bool> ieydg { get; set; }

            /// <summary>
            /// Function to implement <see cref="Stream.CanWrite"/>.
            /// </summary>
            public Func<bool> drnsf { get; set; }

            /// <summary>
            /// Function to implement <see cref="Stream.CanSeek"/>.
            /// </summary>
            public Func<bool> fhbph { get; set; }

            /// <summary>
            /// Function to implement <see cref="Stream.Length"/>.
            /// </summary>
            public Func<long> vcvri { get; set; }

            /// <summary>
            /// Function to implement <see cref="Stream.Position"/>.
            /// </summary>
            public Func<long> eziel { get; set; }

            /// <summary>
            /// Block to implement disposing of the stream.
            /// </summary>
            public Action zbpbp { get; set; }

            /// <summary>
            /// Block to implement <see cref="Stream.Position"/> for setter case.
            /// </summary>
            public Action<long> rwkbf { get; set; }
        }

        /// <summary>
        /// Each stream member calls its delegate directly; any delegate left null throws
        /// NullReferenceException when that member is used, except the dispose block.
        /// </summary>
        private readonly bcf mapping;

        /// <summary>
        /// Initializes a new instance of the <see cref="arauw" /> class.
        /// </summary>
        public arauw(bcf mapping)
        {
            // Only the mapping object is checked here; its individual delegates may still be null.
            if (mapping == null)
                throw new ArgumentNullException("mapping");

            this.mapping = mapping;
        }

        /// <summary>
        /// Gets a value indicating whether the stream supports reading.
        /// </summary>
        /// <returns>true if the stream supports reading; otherwise, false.</returns>
        public override bool CanRead
        {
            // The stream reports whatever the delegate returns on each call; the value is not
            // cached.
            get { return mapping.ieydg(); }
        }

        /// <summary>
        /// Gets a value indicating whether the stream supports seeking.
        /// </summary>
        /// <returns>true if the stream supports seeking; otherwise, false.</returns>
        public override bool CanSeek
        {
            get { return mapping.fhbph(); }
        }

        /// <summary>
        /// Gets a value indicating whether the stream supports writing.
        /// </summary>
        /// <returns>true if the stream supports writing; otherwise, false.</returns>
        public override bool CanWrite
        {
            get { return mapping.drnsf(); }
        }

        /// <summary>
        /// Gets the length in bytes of the stream.
        /// </summary>
        /// <returns>A long value representing the length of the stream in bytes.</returns>
        public override long Length
        {
            get { return mapping.vcvri(); }
        }

        /// <summary>
        /// Gets or sets the position within the current stream.
        /// </summary>
        /// <returns>The current position within the stream.</returns>
        public override long Position
        {
            get { return mapping.eziel(); }
            // The position getter and setter use separate delegates, so a mapping can supply one
            // without the other.
            set { mapping.rwkbf(value); }
        }

        /// <summary>
        /// Clears all buffers for this stream and causes any buffered data to be written to the underlying device.
        /// </summary>
        public override void Flush()
        {
            mapping.pugdn();
        }

        /// <summary>
        /// Sets the position within the current stream.
        /// </summary>
        /// <returns>The new position within the current stream.</returns>
        /// <param name="offset">A byte offset relative to the <paramref name="origin"/> parameter.<br/></param>
        /// <param name="origin">A value of type <see cref="T:System.IO.SeekOrigin"/> indicating the reference point used to obtain the new position.</param>
        public override long Seek(long offset, SeekOrigin origin)
        {
            // Seek forwards the arguments as given, so the delegate returns the new position and
            // does any range checks.
            return mapping.dvvby(offset, origin);
        }

        /// <summary>
        /// Sets the length of the current stream.
        /// </summary>
        /// <param name="value">The desired length of the current stream in bytes.</param>
        public override void SetLength(long value)
        {
            mapping.qyvod(value);
        }

        /// <summary>
        /// Reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
        /// </summary>
        /// <returns>
        /// <para>The total number of bytes read into the buffer. This can be less than the number of bytes requested if that many bytes are not currently available, or
        /// zero (0) if the end of the stream has been reached.</para>
        /// </returns>
        /// <param name="buffer">An array of bytes. When this method returns, the buffer contains the specified byte array with the values between <paramref name="offset"/> and (<paramref name="offset"/> + <paramref name="count"/> - 1) replaced by the bytes read from the current source.<br/></param>
        /// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin storing the data read from the current stream.<br/></param>
        /// <param name="count">The maximum number of bytes to be read from the current stream.<br/></param>
        public override int Read(byte[] buffer, int offset, int count)
        {
            // The read delegate's result is returned as the byte count; it should return zero at
            // end of stream to follow the Stream contract.
            return mapping.qpwey(buffer, offset, count);
        }

        /// <summary>
        /// Writes a sequence of bytes to the current stream and advances the current position within this stream by the number of bytes written.
        /// </summary>
        /// <param name="buffer">An array of bytes. This method copies <paramref name="count"/> bytes from <paramref name="buffer"/> to the current stream.<br/></param>
        /// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin copying bytes to the current stream.<br/></param>
        /// <param name="count">The number of bytes to be written to the current stream.<br/></param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            mapping.sxyvc(buffer, offset, count);
        }

        /// <summary>
        /// Releases the resources used by the stream by calling the mapped dispose block, if any.
        /// </summary>
        protected override void rzymi()
        {
            // Disposal is the only member that tolerates a missing delegate.
            if (mapping.zbpbp != null)
                mapping.zbpbp();
        }    
    }
}
