/*
 * Wraps a stream and keeps its own cached position, so reads and seeks past the end are answered
 * without touching the inner stream. Seek resolves its target against the cached value. The inner
 * stream is moved only to an in-range offset or to its end, while the cache may hold a position
 * beyond Length, and Read then returns 0. Disposal closes the inner stream only when the
 * constructor was given ownership of it.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace draralor
{
	/// <summary>
	/// Position is a cached value that only Read, ReadByte, Seek and the Position setter change.
	/// </summary>
	class PositionTrackingStream : azqtu
	{
		readonly Stream baseStream;
		readonly bool ownsBaseStream;
		long currentPosition;

		public PositionTrackingStream(Stream innerStream, bool ownInnerStream)
		{
			if (innerStream == null) throw new ArgumentNullException("innerStream");

			baseStream = innerStream;
			// The initial cache is read from the inner stream, so that stream must support getting
			// Position.
			currentPosition = baseStream.Position;
			ownsBaseStream = ownInnerStream;
		}

		public override bool CanRead		{get {			return baseStream.CanRead;		}}

		public override bool CanSeek		{get {			return baseStream.CanSeek;		}}

		public override bool CanWrite		{get {			return baseStream.CanWrite;		}}

		public override long Length		{get {			return baseStream.Length;		}}

		public override long Position
		{
			get {				return currentPosition;			}
			set
			{
				baseStream.Position = value;
				// Reading the position back after setting it makes the cache hold whatever the
				// inner stream actually accepted.
				currentPosition = baseStream.Position;
			}
		}

		internal Stream InnerStream		{get {			return baseStream;		}}

		public override int ReadByte()
		{
			var value = baseStream.ReadByte();
			if (value != -1)
			{
				currentPosition++;
			}
			return value;
		}

		public override void Flush()		{			baseStream.Flush();		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			var target = ComputeSeek(offset, origin);
			baseStream.Seek(target.Item1, target.Item2);
			currentPosition = target.Item3;
			return currentPosition;
		}

		public override void SetLength(long value)		{			baseStream.SetLength(value);		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (!IsWithinLength(currentPosition))
			{
				return 0;
			}

			var bytesRead = baseStream.Read(buffer, offset, count);
			currentPosition += bytesRead;
			return bytesRead;
		}

		public override void Write(byte[] buffer, int offset, int count)		{			baseStream.Write(buffer, offset, count);		}

		protected override void rzymi()
		{
			base.rzymi();
			if (ownsBaseStream)
			{
				((IDisposable)baseStream).Dispose();
			}
		}

		[Conditional("DEBUG")]
		void VerifyPosition()
		{
			IsWithinLength(currentPosition);
		}

		bool IsWithinLength(long position)
		{
			return (position <= Length);
		}

		Tuple<long, SeekOrigin, long> ComputeSeek(long offset, SeekOrigin origin)
		{
			var target = ResolvePosition(offset, origin);
			if (IsWithinLength(target))
			{
				return Tuple.Create(target, SeekOrigin.Begin, target);
			}

			// Example: with Length 100, Seek(20, End) gives a target of 120, so the inner stream
			// moves to its end at 100 while the cached and returned position is 120.
			return Tuple.Create(0L, SeekOrigin.End, target);
		}

		long ResolvePosition(long offset, SeekOrigin origin)
		{
			// Current, and any origin not listed, start from the cached position rather than from
			// the inner stream's own position.
			var result = currentPosition;
			switch (origin)
			{
			    case SeekOrigin.Begin:
			        result = offset;
			        break;
			    case SeekOrigin.Current:
			        result += offset;
			        break;
			    case SeekOrigin.End:
			        result = Length + offset;
			        break;
			}

			return result;
		}
	}
}
