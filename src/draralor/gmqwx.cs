namespace draralor
{
	using System;
    
    /// <summary>
    /// Raw deflate decompression that detects an optional zlib header at the start of the data stream.
    /// </summary>
    internal class gmqwx : dzbba, yhcnw, gbwnn
    {
        /// <summary>
        /// Saved byte after detecting potential zlib header.
        /// </summary>
        private byte? savedByte;

        /// <summary>
        /// Callback to be called when no zlib header is detected.
        /// </summary>
        private readonly Action onDeflateFallback;

        /// <summary>
        /// Callback to be called when the zlib header specifies an unsupported compression method.
        /// </summary>
        private readonly Action onCompressionMethodFallback;

        /// <summary>
        /// Initializes a new instance of the <see cref="gmqwx"/> class.
        /// </summary>
        public gmqwx(Action onDeflateFallback, Action onCompressionMethodFallback)
        {
            this.onDeflateFallback = onDeflateFallback;
            this.onCompressionMethodFallback = onCompressionMethodFallback;
        }

        /// <summary>
        /// Processes the raw data and detects an optional zlib header in the data stream.
        /// </summary>
        /// <remarks>
        /// The zlib header is defined in CMF byte followed by FLG byte.
        /// </remarks>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <param name="state"></param>
        public void otcgv(byte[] data, int offset, int count, gkzuu state)
        {
            // The base step runs on every chunk, including empty ones, before the header check can
            // return early.
            fkwya(data, offset, count, state);
            if (count == 0)
                return;

            // Detect zlib header only once from byte stream data.
            if (ulsgf)
            {
                // A single byte left over from the previous chunk is joined to this one so the two
                // header bytes can be checked together.
                if (savedByte.HasValue)
                {
                    // Saved byte from previous chunk is prepended to a new array.
                    byte[] newData = new byte[count + 1];
                    newData[0] = this.savedByte.Value;
                    this.savedByte = null;
                    Buffer.BlockCopy(data, offset, newData, 1, count);
                    data = newData;
                    offset = 0;
                    count++;
                }
                else if (count < 2)
                {
                    // A one-byte first chunk cannot hold the two-byte header, so the byte is held
                    // back and nothing is passed on until more data arrives.
                    this.savedByte = data[offset];
                    return;
                }

                // When the first two bytes fail the header check, the data is treated as raw
                // deflate and the header flags are turned off, so the bytes are passed on with no
                // header to skip.
                if (!dzbba.zlwel(data[offset], data[offset + 1]))
                {
                    Action cb = onDeflateFallback;
                    if (cb != null)
                        cb();
                    // Both flags are cleared together so the header is not looked for again on
                    // later chunks.
                    fgsmw = false;
                    rhdke = false;
                }           
                else if (!dzbba.pwmby(data[offset]))
                {
                    // A header whose compression method is not accepted also falls back to raw
                    // deflate after notifying the caller.
                    Action cb = onCompressionMethodFallback;
                    if (cb != null)
                        cb();
                    fgsmw = false;
                    rhdke = false;
                }
            }         
            // The joined array, when one was built, goes on with offset zero and a count one
            // larger, so the held byte is not lost.
            rsnzm(data, offset, count, state);
        }       
	}
}
