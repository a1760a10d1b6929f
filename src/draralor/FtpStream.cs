using System;
using System.IO;
using System.Threading;

namespace draralor
{
	/// <summary>
	/// The stream a transfer reads or writes: it passes the data through to the data connection
	/// (podyj) and holds it to MaxDownloadSpeed / MaxUploadSpeed bytes per second (0 = no limit).
	/// Closing it ends the transfer.
	/// </summary>
	internal class FtpStream : Stream
	{
		private readonly podyj data;

		private int startTicks = Environment.TickCount;

		private long bytesRead;

		private long bytesWritten;

		public int MaxDownloadSpeed { get; set; }

		public int MaxUploadSpeed { get; set; }

		public FtpStream(podyj data)
		{
			this.data = data;
		}

		public override bool CanRead { get { return data.CanRead; } }

		public override bool CanSeek { get { return false; } }

		public override bool CanWrite { get { return data.CanWrite; } }

		public override long Length { get { throw new NotSupportedException(); } }

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			// At most one second's worth of data a call, so the wait that holds the limit stays
			// within the one second Throttle sleeps at most, and the limit holds.
			int n = data.Read(buffer, offset, MaxDownloadSpeed > 0 ? Math.Min(count, MaxDownloadSpeed) : count);
			bytesRead += n;
			Throttle(bytesRead, MaxDownloadSpeed);
			return n;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// Written in pieces of one second's worth, as Read takes them.
			int n;
			do
			{
				n = MaxUploadSpeed > 0 ? Math.Min(count, MaxUploadSpeed) : count;
				data.Write(buffer, offset, n);
				bytesWritten += n;
				Throttle(bytesWritten, MaxUploadSpeed);
				offset += n;
				count -= n;
			}
			while (count > 0);
		}

		/// <summary>
		/// Sleeps until the bytes moved so far fit the limit since the stream was opened.
		/// </summary>
		private void Throttle(long total, int limit)
		{
			if (limit <= 0)
				return;
			long due = total * 1000 / limit - (Environment.TickCount - startTicks);
			if (due > 0)
				Thread.Sleep((int)Math.Min(due, 1000));
		}

		public override void Flush()
		{
			data.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				data.Close();
			base.Dispose(disposing);
		}
	}
}
