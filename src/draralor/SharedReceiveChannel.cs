using System;
using System.Threading.Tasks;

namespace draralor
{
	/// <summary>
	/// TlsSocket's transport as its cores share it: one receive from the channel underneath is in
	/// flight at a time, and its bytes go to whichever core reads next. A core that takes over
	/// the connection (the task-based core after the server answered the TLS 1.3 core with an
	/// older version) calls <see cref="Detach"/>: a receive the previous core left waiting then
	/// returns 0 and leaves the bytes for the new core, and the new core gets the first bytes the
	/// previous core read (up to 64 kB are kept), to read them again.
	/// </summary>
	internal sealed class SharedReceiveChannel : eroju
	{
		private readonly eroju inner;
		private readonly object sync = new object();
		private Task<int> inFlight;
		private byte[] data = new byte[0];
		private int offset;
		private int count;
		private int generation;
		private System.IO.MemoryStream log = new System.IO.MemoryStream();

		public SharedReceiveChannel(eroju inner)
		{
			this.inner = inner;
		}

		/// <summary>
		/// Ends the receives started so far, which leave the bytes to later receives; returns the
		/// bytes received before (empty past 64 kB).
		/// </summary>
		public byte[] Detach()
		{
			lock (sync)
			{
				generation++;
				byte[] received = log != null ? log.ToArray() : new byte[0];
				log = null;
				return received;
			}
		}

		/// <summary>
		/// The bytes received and kept here for later receives, which the socket no longer holds.
		/// </summary>
		public int Buffered
		{
			get
			{
				lock (sync)
				{
					return count;
				}
			}
		}

		public Task<int> cfpiw(ArraySegment<byte> buffer)
		{
			return buffer.Count == 0 ? WaitAsync(buffer) : ReceiveAsync(buffer);
		}

		/// <summary>
		/// A receive into no room waits for data: at once when bytes are kept here.
		/// </summary>
		private async Task<int> WaitAsync(ArraySegment<byte> buffer)
		{
			Task<int> pending;
			lock (sync)
			{
				if (count > 0)
					return 0;
				pending = inFlight;
			}

			if (pending == null)
				return await inner.cfpiw(buffer).ConfigureAwait(false);
			await pending.ConfigureAwait(false);
			return 0;
		}

		private async Task<int> ReceiveAsync(ArraySegment<byte> buffer)
		{
			int own;
			lock (sync)
			{
				own = generation;
			}

			while (true)
			{
				Task<int> pending;
				lock (sync)
				{
					if (own != generation)
						return 0;
					if (count > 0)
					{
						int n = Math.Min(count, buffer.Count);
						Array.Copy(data, offset, buffer.Array, buffer.Offset, n);
						if (log != null)
						{
							log.Write(data, offset, n);
							if (log.Length > 65536)
								log = null;
						}
						offset += n;
						count -= n;
						return n;
					}
					if (inFlight == null)
					{
						data = new byte[Math.Max(buffer.Count, 5 + 16384 + 2048)];
						pending = FillAsync(data);
						// A receive that completed at once has run FillAsync's finally (this lock
						// is the same thread's) already: none is in flight.
						if (!pending.IsCompleted)
							inFlight = pending;
					}
					else
					{
						pending = inFlight;
					}
				}

				int received = await pending.ConfigureAwait(false);
				if (received <= 0)
					return own == generation ? received : 0;
			}
		}

		private async Task<int> FillAsync(byte[] target)
		{
			int received = 0;
			try
			{
				received = await inner.cfpiw(new ArraySegment<byte>(target)).ConfigureAwait(false);
				return received;
			}
			finally
			{
				lock (sync)
				{
					inFlight = null;
					offset = 0;
					count = Math.Max(received, 0);
				}
			}
		}

		public Task<int> yvkux(ArraySegment<byte> buffer)
		{
			return inner.yvkux(buffer);
		}

		public Task vuqgd()
		{
			return inner.vuqgd();
		}

		public Task yviyf()
		{
			return inner.yviyf();
		}

		public void Dispose()
		{
			inner.Dispose();
		}
	}
}
