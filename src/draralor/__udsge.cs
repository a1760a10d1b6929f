/*
 * Throttles reads and writes on an SSH channel to a separate limit per direction, and defines a
 * record that pairs a state object with a handler, a completion flag and a sequential id. SetLimit
 * derives a chunk size and a per-chunk interval. WaitForSlot sleeps until the scheduled time, and
 * Advance moves that time forward by the share of the interval the transferred bytes used. A limit
 * of zero means unlimited, and reads and writes then go straight to the channel.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace draralor
{
    internal class udsge
	{
		private lvbvn handler;

		private bool completed;

		private readonly object state;

		private int id;

		/// <summary>
		/// Shared by all instances and incremented atomically, so objects created on different
		/// threads each get the next id.
		/// </summary>
		private static int lastId;

		public int Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public bool Completed
		{
			get
			{
				return completed;
			}
			set
			{
				completed = value;
			}
		}

		public object State => state;

		public lvbvn Handler
		{
			get
			{
				return handler;
			}
			set
			{
				handler = value;
			}
		}

		public udsge(object state)
		{
			id = Interlocked.Increment(ref lastId);
			this.state = state;
		}
	}
	internal class pxunt
	{
		private enum Direction
		{
			Receive,
			Send
		}

		private const int MaxReceiveChunkSize = 65536;

		private const int MaxSendChunkSize = 65536;

		private const int MinChunkSize = 512;

		private readonly Rebex.Net.SshChannel channel;

		private int receiveLimit;

		private int sendLimit;

		private long receiveInterval;

		private long sendInterval;

		/// <summary>
		/// Zero means no receive limit is active; otherwise this is TickCount milliseconds
		/// multiplied by the same constant used throughout.
		/// </summary>
		private long receiveNextTime;

		private long sendNextTime;

		private int receiveChunkSize;

		private int sendChunkSize;

		private bool endOfStream;

		public Rebex.Net.SshChannel xyqnm => channel;

		public int pbtqb
		{
			get
			{
				return receiveLimit;
			}
			set
			{
				SetLimit(value, Direction.Receive);
			}
		}

		public int lbshn
		{
			get
			{
				return sendLimit;
			}
			set
			{
				SetLimit(value, Direction.Send);
			}
		}

		/// <summary>
		/// Picks the smallest power of two from minSize upward that covers a quarter second of
		/// traffic, capped at maxSize; for example, 102400 bytes per second gives 25600, so 32768.
		/// </summary>
		private int GetChunkSize(long bytesPerSecond, int minSize, int maxSize)
		{
			if (bytesPerSecond > 2147483647L)
			{
				return maxSize;
			}
			bytesPerSecond /= 4;
			for (int size = minSize; size < maxSize; size *= 2)
			{
				if (size >= bytesPerSecond)
				{
					return size;
				}
			}
			return maxSize;
		}

		/// <summary>
		/// Value is counted in units of 1024 bytes per second; zero and int.MaxValue both clear the
		/// limit and restore the largest chunk size.
		/// </summary>
		private void SetLimit(int value, Direction direction)
		{
			if (value < 0)
			{
				throw zjdis.cpbwk("value", (object)value, "Argument is out of range of valid values.");
			}
			if (value == 0 || value == int.MaxValue)
			{
				switch (direction)
				{
				case Direction.Receive:
					receiveLimit = 0;
					receiveNextTime = 0L;
					receiveInterval = 0L;
					receiveChunkSize = 65536;
					break;
				case Direction.Send:
					sendLimit = 0;
					sendNextTime = 0L;
					sendInterval = 0L;
					sendChunkSize = 65536;
					break;
				}
				return;
			}
			switch (direction)
			{
			case Direction.Receive:
			{
				receiveLimit = value;
				long bytesPerSecond = value * 1024;
				receiveChunkSize = GetChunkSize(bytesPerSecond, 512, 65536);
				// The interval is the time one full chunk takes at the limit, scaled like the tick
				// values: 32768 bytes at 102400 bytes per second is 320 ms.
				receiveInterval = 1000 * receiveChunkSize * 4294967295L / bytesPerSecond;
				break;
			}
			case Direction.Send:
			{
				sendLimit = value;
				long bytesPerSecond = value * 1024;
				sendChunkSize = GetChunkSize(bytesPerSecond, 512, 65536);
				sendInterval = 1000 * sendChunkSize * 4294967295L / bytesPerSecond;
				break;
			}
			default:
				return;
			}
			// Starting the schedule at the current time lets the first chunk go without waiting
			// and makes the next time nonzero, which marks the limit as active.
			long now = Environment.TickCount * 4294967295L;
			switch (direction)
			{
			case Direction.Receive:
				receiveNextTime = now;
				break;
			case Direction.Send:
				sendNextTime = now;
				break;
			}
		}

		private long WaitForSlot(Direction direction)
		{
			long nextTime = 0L;
			switch (direction)
			{
			case Direction.Receive:
				nextTime = receiveNextTime;
				break;
			case Direction.Send:
				nextTime = sendNextTime;
				break;
			default:
				return 0L;
			}
			if (nextTime == 0L)
			{
				return 0L;
			}
			while (true)
			{
				long now = (long)Environment.TickCount * 4294967295L;
				long remaining = nextTime - now;
				if (remaining <= 0)
				{
					return now;
				}
				// Sleeps one millisecond short of the remaining time and loops to check again, and
				// the timeout is never negative.
				int millisecondsTimeout = Math.Max((int)(remaining / 4294967295L) - 1, 0);
				Thread.Sleep(millisecondsTimeout);
			}
		}

		private void Advance(Direction direction, long now, int bytes, int chunkSize)
		{
			long nextTime = 0L;
			long interval = 0L;
			switch (direction)
			{
			case Direction.Receive:
				nextTime = receiveNextTime;
				interval = receiveInterval;
				break;
			case Direction.Send:
				nextTime = sendNextTime;
				interval = sendInterval;
				break;
			default:
				return;
			}
			if (interval != 0L)
			{
				// A partial chunk moves the schedule forward proportionally: 16384 bytes of a
				// 32768-byte chunk adds half the interval.
				interval = interval * bytes / chunkSize;
				nextTime += interval;
				long lag = (now - nextTime) / 4294967295L;
				// When the schedule trails the clock by more than 500 ms, it restarts from now, so
				// idle time does not build up into a burst of unthrottled transfers.
				if (lag > 500)
				{
					nextTime = now + interval;
				}
				switch (direction)
				{
				case Direction.Receive:
					receiveNextTime = nextTime;
					break;
				case Direction.Send:
					sendNextTime = nextTime;
					break;
				}
			}
		}

		public pxunt(Rebex.Net.SshChannel inner)
		{
			channel = inner;
		}

		public int oypfp(byte[] buffer, int offset, int count)
		{
			// Once the channel has returned zero, end of stream stays set, and later reads return
			// zero without calling the channel.
			if (endOfStream || count == 0)
			{
				return 0;
			}
			if (receiveLimit == 0)
			{
				int received = channel.Receive(buffer, offset, count);
				if (received == 0)
				{
					endOfStream = true;
				}
				return received;
			}
			int total = 0;
			while (count > 0)
			{
				long now = WaitForSlot(Direction.Receive);
				int chunk = Math.Min(count, receiveChunkSize);
				int read = channel.Receive(buffer, offset, chunk);
				offset += read;
				count -= read;
				total += read;
				if (read == 0)
				{
					endOfStream = true;
					return total;
				}
				Advance(Direction.Receive, now, read, receiveChunkSize);
				// Stops once nothing more is buffered and returns what was already read, rather
				// than blocking for the rest of count.
				if (channel.Available == 0)
				{
					break;
				}
			}
			return total;
		}

		public int ddolf(byte[] buffer, int offset, int count)
		{
			if (count == 0)
			{
				return 0;
			}
			if (sendLimit == 0)
			{
				return channel.Send(buffer, offset, count);
			}
			int total = 0;
			// Unlike receive, send loops until every requested byte has gone out, waiting for a
			// slot before each chunk.
			while (count > 0)
			{
				long now = WaitForSlot(Direction.Send);
				int sent = Math.Min(count, sendChunkSize);
				sent = channel.Send(buffer, offset, sent);
				total += sent;
				offset += sent;
				count -= sent;
				Advance(Direction.Send, now, sent, sendChunkSize);
			}
			return total;
		}
	}
}
