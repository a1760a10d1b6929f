/*
 * Holds a byte array that can be filled in pieces. qprjn opens a MemoryStream. dgiwg appends to
 * it, either directly or through the ChunkSink that rxaer returns. bzrvn moves the buffered bytes
 * into data. While that is under way, nyaba returns a snapshot of the buffer. tofpd writes only
 * the stored data.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace draralor
{
	internal class qraoa : ridun, yxqtu, IComparable<qraoa>
	{
		public qraoa(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			this.data = data;
		}

		/// <summary>
		/// Leaves data null. tzpbr uses this to build a copy.
		/// </summary>
		internal qraoa()
		{
		}

		/// <summary>
		/// The copy gets its own clone of data, so changes to either array don't reach the other. A
		/// buffer still being filled is not copied.
		/// </summary>
		public qraoa tzpbr()
		{
			qraoa copy = new qraoa();
			byte[] array = this.data;
			if (array != null)
			{
				copy.data = (byte[])array.Clone();
			}
			return copy;
		}

		/// <summary>
		/// This must run before dgiwg or bzrvn, because both use the buffer without a null check.
		/// Calling it again drops any bytes already buffered.
		/// </summary>
		public void qprjn(qliey type, bool indefinite, int length)
		{
			this.buffer = new MemoryStream();
		}

		/// <summary>
		/// One ChunkSink is created lazily and reused until bzrvn clears it.
		/// </summary>
		public yxqtu rxaer(qliey type, bool indefinite, int length)
		{
			if (this.sink == null)
			{
				this.sink = new qraoa.ChunkSink(this);
			}
			return this.sink;
		}

		public void dgiwg(byte[] value, int offset, int length)
		{
			this.buffer.Write(value, offset, length);
		}

		public virtual void bzrvn()
		{
			qraoa target = this;
			byte[] array = this.buffer.ToArray();
			this.buffer.Close();
			this.buffer = null;
			target.data = array;
			this.sink = null;
		}

		public byte[] nyaba
		{
			get
			{
				MemoryStream stream = this.buffer;
				if (stream == null)
				{
					return this.data;
				}
				return stream.ToArray();
			}
		}

		void yxqtu.tofpd(gxcsx serializer)
		{
			serializer.hmbps(this.data);
		}

		/// <summary>
		/// Compares byte by byte and then by length, with null sorting first. For example, {1,2}
		/// against {1,3} gives -1 at index 1, and {1,2} against {1,2,0} gives -1 because it is
		/// shorter.
		/// </summary>
		int IComparable<qraoa>.CompareTo(qraoa peerKey)
		{
			byte[] left = this.nyaba;
			byte[] right = ((peerKey != null) ? peerKey.nyaba : null);
			if (left == null)
			{
				return (right == null) ? 0 : -1;
			}
			if (right == null)
			{
				return 1;
			}
			int num = Math.Min(left.Length, right.Length);
			for (int i = 0; i < num; i++)
			{
				int num2 = left[i].CompareTo(right[i]);
				if (num2 != 0)
				{
					return num2;
				}
			}
			return left.Length.CompareTo(right.Length);
		}

		private byte[] data;

		private MemoryStream buffer;

		private ridun sink;

		/// <summary>
		/// Forwards only dgiwg to the outer buffer. Its rxaer returns itself, so the bytes of
		/// nested chunks are appended in order. All its other calls do nothing.
		/// </summary>
		private class ChunkSink : ridun, yxqtu
		{
			public void qprjn(qliey type, bool indefinite, int length)
			{
			}

			public ChunkSink(qraoa outer)
			{
				this.outer = outer;
			}

			public yxqtu rxaer(qliey type, bool indefinite, int length)
			{
				return this;
			}

			public void dgiwg(byte[] value, int offset, int length)
			{
				this.outer.dgiwg(value, offset, length);
			}

			public void bzrvn()
			{
			}

			void yxqtu.tofpd(gxcsx serializer)
			{
			}

			private readonly qraoa outer;
		}
	}
}
