using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	///   <para>Internal base for hashing algorithms.</para>
	/// </summary>
	internal abstract class HashAlgorithmBase : IHashTransform, IDisposable
	{
		#region Registers

		/// <summary>
		///   Internal status registers.
		/// </summary>
		protected uint stateA;
		protected uint stateB;
		protected uint stateC;
		protected uint stateD;

		#endregion Registers

		#region Buffers

		/// <summary>
		///   Array of words to be hashed.
		/// </summary>
		protected uint[] blockWords;

		/// <summary>
		///   Array of bytes to be hashed.
		/// </summary>
		protected byte[] blockBuffer;

		/// <summary>
		///   Count of bytes buffered in <c>blockBuffer</c>.
		/// </summary>
		protected int bufferCount;

		/// <summary>
		///   Amount of data processed so far in bits.
		/// </summary>
		protected long bitCount;
		#endregion Buffers

		#region Constructor

		/// <summary>
		///   <para>Base constructor.</para>
		/// </summary>
		public HashAlgorithmBase()
		{
			// create buffers
			blockWords = new uint[16]; // 512 bits
			// GetHash depends on this 64-byte size: up to 56 bytes of data and padding, followed
			// by an 8-byte length.
			blockBuffer = new byte[64]; // 512 bits

			// initialize
			this.Reset();
		}

		#endregion Constructor

		/// <summary>
		///   <para>Initializes hash computation.</para>
		/// </summary>
		public void Reset()
		{
			// GetHash leaves these registers altered, so Reset must run before hashing another
			// message.
			this.stateA = 0x67452301;       // A
			this.stateB = 0xEFCDAB89;       // B
			this.stateC = 0x98BADCFE;       // C
			this.stateD = 0x10325476;       // D
			this.bufferCount = 0; // buffer count = 0
			this.bitCount = 0; // total amount of data loaded to buffer = 0
		}

		/// <summary>
		/// Adds new chunk of data to hash computation.
		/// </summary>
		/// <param name="buffer">Data buffer.</param>
		/// <param name="offset">Offset in data buffer.</param>
		/// <param name="count">Byte count from data buffer.</param>
		public void Process(byte[] buffer, int offset, int count)
		{
			// An empty call leaves bitCount and the buffer unchanged.
			if (count == 0)
				return;

			// Increase the number of bits processed so far
			this.bitCount += (count << 3);

			// A partial block is topped up first. For example, with bufferCount 60 and count 10, 4
			// bytes complete the block and 6 are carried on.
			if (this.bufferCount > 0)
			{
				int left = this.blockBuffer.Length - this.bufferCount;
				// When count equals left, the block is processed, so bufferCount always stays
				// below 64 between calls.
				if (count < left)
				{
					Array.Copy(buffer, offset, this.blockBuffer, this.bufferCount, count);
					this.bufferCount += count;
					return;
				}

				Array.Copy(buffer, offset, this.blockBuffer, this.bufferCount, left);
				offset += left;
				count -= left;
				this.ProcessBlock(this.blockBuffer, 0);
				this.bufferCount = 0;
			}

			// Whole blocks are hashed directly from the caller's buffer without being copied.
			while (count >= this.blockBuffer.Length)
			{
				this.ProcessBlock(buffer, offset);
				offset += this.blockBuffer.Length;
				count -= this.blockBuffer.Length;
			}

			if (count > 0)
			{
				// bufferCount is 0 on every path that reaches this point, so this addition is
				// effectively an assignment.
				Array.Copy(buffer, offset, this.blockBuffer, 0, count);
				this.bufferCount += count;
			}
		}

		/// <summary>
		///   <para>Pads the remaining data, processes the last block and returns final hash value.</para>
		/// </summary>
		/// <returns>Final output of hash function.</returns>
		public byte[] GetHash()
		{
			// Append padding bits - at least one byte is reserved for padding
			// if there is not enough space for padding, we fill with zeroes
			// the rest of buffer and process it
			var padIndex = this.bufferCount++;
			// Because bufferCount is always below 64 here, there is always room for the 0x80 byte.
			this.blockBuffer[padIndex] = 0x80; // MSB=1 is a delimiter

			// If more than 56 bytes are used, the 8-byte length no longer fits. For example, 60
			// data bytes become 61 with the marker, so this block is zero-filled and processed,
			// and the length goes into a second, all-zero block.
			if (this.bufferCount > 56)
			{
				Array.Clear(this.blockBuffer, this.bufferCount, this.blockBuffer.Length - this.bufferCount);
				ProcessBlock(this.blockBuffer, 0);

				// fill buffer with zeros
				Array.Clear(this.blockBuffer, 0, 56);
			}
			else if (this.bufferCount < 56)
			{
				Array.Clear(this.blockBuffer, this.bufferCount, 56 - this.bufferCount);
			}

			// Append length in bits (last 8 bytes) as little-endian
			PutUInt32(this.blockBuffer, 56, (uint)(this.bitCount));
			// The length is in bits, not bytes (3 bytes gives 24), with the low word written
			// first.
			PutUInt32(this.blockBuffer, 60, (uint)(this.bitCount >> 32));

			// process last block
			this.ProcessBlock(this.blockBuffer, 0);

			// get result as little-endian
			var hash = new byte[16];
			// The four registers are written little-endian, giving 16 bytes, which matches
			// HashSize of 128.
			PutUInt32(hash, 0, this.stateA);
			PutUInt32(hash, 4, this.stateB);
			PutUInt32(hash, 8, this.stateC);
			PutUInt32(hash, 12, this.stateD);

			return hash;
		}

		protected static void PutUInt32(byte[] buffer, int offset, uint val)
		{
			buffer[offset + 0] = (byte)val;
			buffer[offset + 1] = (byte)(val >> 8);
			buffer[offset + 2] = (byte)(val >> 16);
			buffer[offset + 3] = (byte)(val >> 24);
		}

		protected static uint GetUInt32(byte[] buffer, int offset)
		{
			// Both branches read little-endian; the BitConverter path is used only when the host
			// is already little-endian.
			if (BitConverter.IsLittleEndian)
				return BitConverter.ToUInt32(buffer, offset);
			else
				return (uint)(buffer[offset] | (buffer[offset + 1] << 8) | (buffer[offset + 2] << 16) | (buffer[offset + 3] << 24));
		}

		/// <summary>
		/// When overriden in a derived class, it computes hash update for one block of data.
		/// </summary>
		/// <param name="data">Data to be processed.</param>
		/// <param name="offset">Starting offset of data.</param>
		protected abstract void ProcessBlock(byte[] data, int offset);

		/// <summary>
		/// Does a circular left shift by the specified number of bits.
		/// </summary>
		/// <param name="value">The value to shift.</param>
		/// <param name="shift">The number of bits to shift by.</param>
		/// <returns>The new value.</returns>
		public static uint RotateLeft(uint value, int shift)
		{
			// C# masks shift counts to 5 bits, so a shift of 0 returns the value unchanged;
			// callers here use shifts from 3 to 19.
			return (value << shift) | (value >> (32 - shift));
		}

		/// <summary>
		/// Gets the hash size in bits.
		/// </summary>
		public int HashSize
		{
			get { return 128; }
		}

		/// <summary>
		/// Releases all resources used by this <see cref="HashAlgorithmBase"/>.
		/// </summary>
		public void Dispose() {
			this.Reset();
		}
	}
}
