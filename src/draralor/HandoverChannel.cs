using System;
using System.Threading.Tasks;

namespace draralor
{
	/// <summary>
	/// The transport as the TLS 1.3 core (yndab) reads it. When the core hands the connection to
	/// the TLS 1.2 core (a peer asking for an older version), its graph may have a read waiting on
	/// the transport; after <see cref="HandOver"/> that read ends with 0 for the graph, and the
	/// bytes it brings go to the next reader, the TLS 1.2 core.
	/// </summary>
	internal class HandoverChannel : eroju
	{
		private readonly eroju inner;
		private Task<ArraySegment<byte>> pending;
		private ArraySegment<byte> unread = new ArraySegment<byte>(new byte[0]);
		private int generation;

		public HandoverChannel(eroju inner)
		{
			this.inner = inner;
		}

		/// <summary>
		/// Reads begun before this call no longer get the bytes.
		/// </summary>
		public void HandOver()
		{
			generation++;
		}

		public async Task<int> cfpiw(ArraySegment<byte> buffer)
		{
			int readerGeneration = generation;
			if (unread.Count == 0 && buffer.Count > 0)
			{
				if (pending == null)
					pending = ReadAsync(new byte[buffer.Count]);
				Task<ArraySegment<byte>> read = pending;
				ArraySegment<byte> data = await read.ConfigureAwait(false);
				if (pending == read)
				{
					pending = null;
					unread = data;
				}
				if (readerGeneration != generation)
					return 0;
			}

			int count = Math.Min(buffer.Count, unread.Count);
			Array.Copy(unread.Array, unread.Offset, buffer.Array, buffer.Offset, count);
			unread = new ArraySegment<byte>(unread.Array, unread.Offset + count, unread.Count - count);
			return count;
		}

		private async Task<ArraySegment<byte>> ReadAsync(byte[] data)
		{
			int count = await inner.cfpiw(new ArraySegment<byte>(data)).ConfigureAwait(false);
			return new ArraySegment<byte>(data, 0, Math.Max(count, 0));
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
