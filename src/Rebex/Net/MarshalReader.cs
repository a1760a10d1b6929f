using System;
using System.IO;
using System.Threading.Tasks;
using draralor;

namespace Rebex.Net
{
	/// <summary>
	/// Reads the messages of a channel through a buffer: the async methods receive until the buffer
	/// holds enough bytes, the others take bytes from the buffer's head.
	/// </summary>
	internal class MarshalReader
	{
		private readonly GrowingBuffer<byte> buffer;
		private readonly hmevj channel;

		public MarshalReader(GrowingBuffer<byte> buffer, hmevj channel)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (channel == null)
				throw new ArgumentNullException("channel");
			this.buffer = buffer;
			this.channel = channel;
		}

		public GrowingBuffer<byte> Buffer
		{
			get { return this.buffer; }
		}

		/// <summary>
		/// Receives until the buffer holds at least count bytes.
		/// </summary>
		public async Task EnsureAsync(int count)
		{
			this.buffer.EnsureCapacity(count);
			while (this.buffer.Count < count)
			{
				int read = await this.buffer.ReadFromAsync(this.channel.cfpiw).ConfigureAwait(false);
				if (read == 0)
					throw new EndOfStreamException("The connection was closed in the middle of a message.");
			}
		}

		public void Expect(byte value, string message)
		{
			if (ReadByte() != value)
				throw new InvalidDataException(message ?? "Unexpected value in a message.");
		}

		public byte ReadByte()
		{
			return ReadValue(1, segment => segment.Array[segment.Offset]);
		}

		public byte ReadByte(Func<byte, bool> isValid, string message)
		{
			byte value = ReadByte();
			if (!isValid(value))
				throw new InvalidDataException(message);
			return value;
		}

		public async Task<byte> ReadByteAsync()
		{
			await EnsureAsync(1).ConfigureAwait(false);
			return ReadByte();
		}

		public T ReadEnum<T>() where T : struct, Enum
		{
			return (T)Enum.ToObject(typeof(T), ReadByte());
		}

		public byte[] ReadBytes(int count)
		{
			return ReadValue(count, segment => segment.ToArray());
		}

		/// <summary>
		/// Reads an unsigned 16-bit integer in network byte order.
		/// </summary>
		public ushort ReadUInt16()
		{
			return ReadValue(2, segment => (ushort)(segment.Array[segment.Offset] << 8 | segment.Array[segment.Offset + 1]));
		}

		/// <summary>
		/// Passes the next length bytes to the reader and removes them from the buffer.
		/// </summary>
		public T ReadValue<T>(int length, Func<ArraySegment<byte>, T> reader)
		{
			T value = reader(this.buffer.Head(length));
			this.buffer.Consume(length);
			return value;
		}

		public async Task<T> ReadValueAsync<T>(int length, Func<ArraySegment<byte>, T> reader)
		{
			await EnsureAsync(length).ConfigureAwait(false);
			return ReadValue(length, reader);
		}
	}
}
