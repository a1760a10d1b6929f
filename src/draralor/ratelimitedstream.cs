/*
 * Wraps another stream and throttles reads and writes to a limit in KiB per second, tracking each
 * direction separately. Setting a limit picks a block size and the time one full block should
 * take; transfers are then split into blocks, each waiting for its slot before touching the inner
 * stream and pushing the next slot forward afterwards. Times are Environment.TickCount
 * milliseconds multiplied by uint.MaxValue, a fixed-point scale that keeps fractions of a
 * millisecond in a long. A zero limit leaves the direction unthrottled and passes calls straight
 * through.
 */
using System;
using System.IO;
using System.Threading;


namespace draralor
{
	class RateLimitedStream : azqtu, IDisposable
	{
        private enum Direction { Read, Write }

		private const int MaxReadBlockSize = 64 * 1024;
		private const int MaxWriteBlockSize = 64 * 1024;
		private const int MinBlockSize = 512;

		private int readLimit;
		public int ReadLimit
		{
			get { return readLimit; }
			set { SetLimit(value, Direction.Read); }
		}

		private int writeLimit;
		public int WriteLimit
		{
			get { return writeLimit; }
			set { SetLimit(value, Direction.Write); }
		}

		/// <summary>
		/// Picks the smallest power-of-two multiple of minSize that is at least a quarter of the
		/// rate, capped at maxSize; for example 102400 B/s gives a quarter of 25600, and doubling
		/// from 512 stops at 32768.
		/// </summary>
		private int GetBlockSize(long bytesPerSecond, int minSize, int maxSize)
		{
		    long size = bytesPerSecond;
			if (size > int.MaxValue)
			{
				return maxSize;
			}

			size /= 4;
			for (var blockSize = minSize; blockSize < maxSize; blockSize *= 2)
			{
				if (blockSize >= size)
				{
					return blockSize;
				}
			}
			return maxSize;
		}


		private void SetLimit(int value, Direction direction)
		{
			if (value < 0)
			{
				throw zjdis.cpbwk("value", value, "Argument is out of range of valid values.");
			}

			// Zero and int.MaxValue both turn throttling off for the direction; setting the next
			// time to 0 makes WaitForSlot return without waiting.
			if (value == 0 || value == int.MaxValue)
			{
				switch (direction)
				{
					case Direction.Read:
						readLimit = 0;
						nextReadTime = 0;
						readInterval = 0;
						readBlockSize = 64 * 1024;
						break;
					case Direction.Write:
						writeLimit = 0;
						nextWriteTime = 0;
						writeInterval = 0;
						writeBlockSize = 64 * 1024;
						break;
				}
				return;
			}

			switch (direction)
			{
				case Direction.Read:
					readLimit = value;
					// The limit counts KiB, so 100 becomes 102400 B/s, a 32768-byte block and an
					// interval of 1000*32768/102400 = 320 ms on the scaled clock. Starting the
					// schedule at now lets the first block go at once.
					var bytesPerSecond0 = value * 1024L;
					readBlockSize = GetBlockSize(bytesPerSecond0, MinBlockSize, 64 * 1024);
					readInterval = (1000 * readBlockSize * (long)(uint.MaxValue)) / bytesPerSecond0;
					nextReadTime = Environment.TickCount * (long)(uint.MaxValue);
					break;
				case Direction.Write:
					writeLimit = value;
					var bytesPerSecond = value * 1024L;
					writeBlockSize = GetBlockSize(bytesPerSecond, MinBlockSize, 64 * 1024);
					writeInterval = (1000 * writeBlockSize * (long)(uint.MaxValue)) / bytesPerSecond;
					nextWriteTime = Environment.TickCount * (long)(uint.MaxValue);
					break;
			}
		}


        private long readInterval;
        private long writeInterval;

        private long WaitForSlot(Direction direction)
        {
            long next;
            switch (direction)
            {
                case Direction.Read:
                    next = nextReadTime;
                    break;
                case Direction.Write:
                    next = nextWriteTime;
                    break;
                default:
                    return 0;
            }

            if (next == 0)
            {
                return 0;
            }

            // Sleeps one millisecond short of the remaining time, never below zero, then checks
            // again, so the wait ends close to the slot; the returned time is the start that
            // Advance uses.
            while (true)
            {
                long now = Environment.TickCount * (long)(uint.MaxValue);
                long remaining = next - now;
                if (remaining <= 0)
                {
                    return now;
                }

                int delay = Math.Max((int)(remaining / (long)(uint.MaxValue)) - 1, 0);
                Thread.Sleep(delay);
            }
        }

        private void Advance(Direction direction, long start, int bytes, int blockSize)
        {
            long next;
            long interval;
            switch (direction)
            {
                case Direction.Read:
                    next = nextReadTime;
                    interval = readInterval;
                    break;
                case Direction.Write:
                    next = nextWriteTime;
                    interval = writeInterval;
                    break;
                default:
                    return;
            }

            if (interval == 0)
            {
                return;
            }

            // A partial block is charged in proportion: reading 16384 bytes with a 32768-byte
            // block and a 320 ms interval adds 160 ms.
            interval = interval * bytes / blockSize;
            next += interval;

            // If the transfer started more than 500 ms after the schedule, the stream sat idle, so
            // the schedule restarts from start rather than letting the backlog of unused slots
            // pass a burst through.
            long lag = (start - next) / (long)(uint.MaxValue);
            if (lag > 500)
            {
                next = start + interval;
            }

            switch (direction)
            {
                case Direction.Read:
                    nextReadTime = next;
                    break;
                case Direction.Write:
                    nextWriteTime = next;
                    break;
            }
        }

        private long nextReadTime;
        private long nextWriteTime;

        public RateLimitedStream(System.IO.Stream inner)
        {
            innerStream = inner;
        }

        private readonly System.IO.Stream innerStream;
        public override bool CanRead
        {
            get { return innerStream.CanRead; }
        }
        public override bool CanSeek
        {
            get { return innerStream.CanSeek; }
        }
        public override bool CanWrite
        {
            get { return innerStream.CanWrite; }
        }
        public override long Length
        {
            get { return innerStream.Length; }
        }
        public override long Position
        {
            get { return innerStream.Position; }
            set { innerStream.Position = value; }
        }

		public override long Seek(long offset, SeekOrigin origin)
		{
			var result = innerStream.Seek(offset, origin);
			return result;
		}
		public override void SetLength(long value)
		{
			innerStream.SetLength(value);
		}

		public override void Flush()
		{
			innerStream.Flush();
		}

		private int readBlockSize;
		private bool endOfStream;
		public override int Read(byte[] buffer, int offset, int count)
		{
			// End of stream is sticky: once the inner stream has returned 0, later calls return 0
			// without reading it again. A zero count returns 0 without setting that flag.
			if (endOfStream || count == 0)
			{
				return 0;
			}

			if (readLimit == 0)
			{
				var bytesRead = innerStream.Read(buffer, offset, count);
				if (bytesRead == 0)
				{
					endOfStream = true;
				}
				return bytesRead;
			}

			var totalRead = 0;
			// Unlike the unthrottled path, this keeps reading block by block until count bytes are
			// in or the inner stream ends.
			while (count > 0)
			{
				var start = WaitForSlot(Direction.Read);
				var readSize = Math.Min(count, readBlockSize);
				var bytesRead = innerStream.Read(buffer, offset, readSize);
				offset += bytesRead;
				count -= bytesRead;
				totalRead += bytesRead;

				if (bytesRead == 0)
				{
					endOfStream = true;
					break;
				}

				Advance(Direction.Read, start, bytesRead, readBlockSize);
			}
			return totalRead;
		}

		private int writeBlockSize;
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (count == 0)
			{
				return;
			}

			if (writeLimit == 0)
			{
				innerStream.Write(buffer, offset, count);
				return;
			}

			// Splits the write into blocks of at most writeBlockSize, each waiting for its slot
			// first.
			while (count > 0)
			{
				var start = WaitForSlot(Direction.Write);
				var writeSize = Math.Min(count, writeBlockSize);
				innerStream.Write(buffer, offset, writeSize);
				offset += writeSize;
				count -= writeSize;
				Advance(Direction.Write, start, writeSize, writeBlockSize);
			}
		}

        protected override void rzymi()
        {
            // After the base rzymi runs, the inner stream is closed as well, so this wrapper owns
            // it.
            base.rzymi();
            innerStream.Close();
        }
    }
}
