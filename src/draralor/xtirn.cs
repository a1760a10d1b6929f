namespace draralor
{
    using System;

    /// <summary>
    /// Ring buffer. Implemented as a byte array with separate 
    /// read and write cursors. User is not allowed to write more 
    /// data than the free space in the buffer.
    /// </summary>
    internal class xtirn
    {
        private readonly object syncRoot = new object();

        private readonly byte[] buffer;
        private readonly int capacity;

        private int readPosition;
        private int usedCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="xtirn"/> class.
        /// </summary>
        /// <param name="capacity">Capacity of the fixed size buffer used as ring buffer.</param>
        public xtirn(int capacity)
        {
            buffer = new byte[capacity];
            this.capacity = capacity;
        }

        /// <summary>
        /// Clear all data in the ring buffer.
        /// </summary>
        /// <remarks>
        /// This method is not thread safe. It should be used with resource locking.
        /// </remarks>
        public void kgzlf()
        {
            // Resetting both fields empties the buffer; the old bytes are left in place and
            // overwritten later.
            readPosition = usedCount = 0;
        }

        /// <summary>
        /// Gets the capacity of the buffer.
        /// </summary>
        public int fsldf
        {
            get { return capacity; }
        }

        /// <summary>
        /// Gets the free capacity of the buffer.
        /// </summary>
        public int kikof
        {
            get { return capacity - usedCount; }
        }

        /// <summary>
        /// Gets the number of bytes written to the buffer.
        /// </summary>
        public int jmavd
        {
            get { return usedCount; }
        }

        /// <summary>
        /// Gets byte(s) from the buffer.
        /// </summary>
        /// <param name="buffer">An array of bytes. When this method returns, the buffer contains the specified byte array with the values between <paramref name="offset"/> and (<paramref name="offset"/> + <paramref name="count"/> - 1) replaced by the bytes read from the ring buffer.<br/></param>
        /// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin storing the data read from the ring buffer.<br/></param>
        /// <param name="count">The maximum number of bytes to be read from the ring buffer.<br/></param>
        /// <returns>
        /// The total number of bytes read into the buffer. This can be less than the number of bytes requested if that many bytes are not currently available in the buffer.
        /// </returns>
        public int ueela(byte[] buffer, int offset, int count)
        {
            vcxwq.tsqes(buffer, offset, count);
            if (count == 0)
                return 0;

            lock (syncRoot)
            {
                // At most the stored byte count is copied, so reading from an empty buffer returns
                // zero.
                int retValue = count = Math.Min(count, usedCount);
                while (count > 0)
                {
                    // A read that crosses the end of the array is done in two copies: for example,
                    // with capacity 8, read position 6 and 4 bytes, 2 come from the end and 2 from
                    // the start.
                    int inuse = Math.Min(count, capacity - readPosition);
                    Array.Copy(this.buffer, readPosition, buffer, offset, inuse);

                    offset += inuse;
                    count -= inuse;

                    // The modulo wraps the cursor to zero when it reaches the capacity.
                    readPosition = (readPosition + inuse) % capacity;
                    usedCount -= inuse;
                }
                return retValue;
            }
        }

        /// <summary>
        /// Sets  byte(s) to the buffer.
        /// </summary>
        /// <param name="buffer">An array of bytes. This method copies <paramref name="count"/> bytes from <paramref name="buffer"/> to the buffer.<br/></param>
        /// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin copying bytes to the ring buffer.<br/></param>
        /// <param name="count">The number of bytes to be written to the ring buffer.<br/></param>
        public void vtxkx(byte[] buffer, int offset, int count)
        {
            vcxwq.tsqes(buffer, offset, count);
            if (count == 0)
                return;

            lock (syncRoot)
            {
                // Check for buffer space.
                if (count > kikof)
                    throw new InvalidOperationException("Not enough space in the buffer.");

                // Writing starts just after the last stored byte: with capacity 8, read position 6
                // and 3 bytes stored, it starts at index 1.
                int start = (readPosition + usedCount) % this.buffer.Length;
                while (count > 0)
                {
                    int inuse = Math.Min(count, capacity - start);
                    Array.Copy(buffer, offset, this.buffer, start, inuse);

                    offset += inuse;
                    count -= inuse;

                    start = (start + inuse) % capacity;
                    usedCount += inuse;
                }
            }
        }

        /// <summary>
        /// Reads a byte from the ring buffer and advances the read cursor by one byte.
        /// </summary>
        /// <returns>The unsigned byte cast to an Int32, or -1 if the buffer is empty.</returns>
        public int rxejn()
        {
            lock (syncRoot)
            {
                // An empty buffer returns -1, following the Stream.ReadByte convention.
                if (usedCount == 0)
                {
                    return -1;
                }

                byte retValue = buffer[readPosition];
                readPosition = (readPosition + 1) % capacity;
                usedCount--;

                return retValue;
            }
        }
    }
}
