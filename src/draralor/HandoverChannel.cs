using System;
using System.Threading.Tasks;

namespace draralor
{
	/// <summary>
	/// The transport as the TLS 1.3 core (yndab) reads it. When the core hands the connection to
	/// the TLS 1.2 core (a peer asking for an older version), its graph may have a read waiting on
	/// the transport: after <see cref="HandOver"/> the graph reads nothing more (0), and the bytes
	/// of that read go to the channel HandOver returns, which the TLS 1.2 core reads.
	/// </summary>
	internal class HandoverChannel : eroju
	{
		private readonly eroju inner;
		private HandoverChannel predecessor;
		private Task<ArraySegment<byte>> pending;
		private ArraySegment<byte> unread = new ArraySegment<byte>(new byte[0]);
		private bool handedOver;

		public HandoverChannel(eroju inner)
		{
			this.inner = inner;
		}

		/// <summary>
		/// Ends this channel's reads and gives the channel that reads on where they stop.
		/// </summary>
		public HandoverChannel HandOver()
		{
			handedOver = true;
			return new HandoverChannel(inner) { predecessor = this };
		}

		public async Task<int> cfpiw(ArraySegment<byte> buffer)
		{
			if (predecessor != null)
			{
				int taken = await predecessor.TakeAsync(buffer).ConfigureAwait(false);
				if (taken >= 0)
					return taken;
				predecessor = null;
			}
			if (buffer.Count == 0)
				return 0;
			if (!handedOver && pending == null && unread.Count == 0)
				pending = ReadAsync(new byte[buffer.Count]);
			await FillAsync().ConfigureAwait(false);
			return handedOver ? 0 : Copy(buffer);
		}

		/// <summary>
		/// Gives bytes read already or by the read waiting; -1 when there are none.
		/// </summary>
		private async Task<int> TakeAsync(ArraySegment<byte> buffer)
		{
			await FillAsync().ConfigureAwait(false);
			return unread.Count == 0 ? -1 : Copy(buffer);
		}

		/// <summary>
		/// Waits for the read waiting, if nothing is unread, and keeps its bytes as unread.
		/// </summary>
		private async Task FillAsync()
		{
			Task<ArraySegment<byte>> read = pending;
			if (unread.Count > 0 || read == null)
				return;
			ArraySegment<byte> data = await read.ConfigureAwait(false);
			if (pending == read)
			{
				pending = null;
				unread = data;
			}
		}

		private int Copy(ArraySegment<byte> buffer)
		{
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
