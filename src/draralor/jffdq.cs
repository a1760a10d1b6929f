using System;
using System.Threading;
using System.Threading.Tasks;

namespace draralor
{
	/// <summary>
	/// Writes all of a buffer to the sending side of a channel, part after part, within a time
	/// limit and while not cancelled.
	/// </summary>
	internal static class jffdq
	{
		/// <summary>
		/// Sends every byte of data; fails with TimeoutException when the whole send takes longer
		/// than timeout (negative or infinite: no limit), and ends cancelled when the token is.
		/// </summary>
		public static async Task qrpkh(eoyir channel, dzieq<byte> data, TimeSpan timeout, CancellationToken cancellationToken)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			ArraySegment<byte> rest = (ArraySegment<byte>)data.zrlxb();
			Task send = SendAllAsync(channel, rest);
			if (timeout > TimeSpan.Zero && timeout != Timeout.InfiniteTimeSpan)
			{
				send = send.WaitAsync(timeout, cancellationToken);
			}
			else if (cancellationToken.CanBeCanceled)
			{
				send = send.WaitAsync(cancellationToken);
			}
			await send.ConfigureAwait(false);
		}

		private static async Task SendAllAsync(eoyir channel, ArraySegment<byte> rest)
		{
			while (rest.Count > 0)
			{
				int sent = await channel.yvkux(rest).ConfigureAwait(false);
				if (sent <= 0)
				{
					throw new System.IO.IOException("TLS 1.3: The connection was closed while sending.");
				}
				rest = new ArraySegment<byte>(rest.Array, rest.Offset + sent, rest.Count - sent);
			}
		}
	}
}
