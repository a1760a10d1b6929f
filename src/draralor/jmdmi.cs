/*
 * Little-endian binary helpers that read exact byte counts from a stream, encode and decode 16-,
 * 32- and 64-bit integers at a moving offset, decode strings and fill byte ranges. The stream
 * readers fill the buffer first and then decode from it.
 */
using System;
using System.IO;
using System.Text;

namespace draralor {
		internal static class jmdmi {
		/// <summary>
		/// Loops because Stream.Read may return fewer bytes than asked. It stops early at end of
		/// stream and returns the number of bytes read, so a short result is not an error here.
		/// </summary>
		public static int kbvlf(Stream stream, byte[] buffer, int offset, int count) {
			int total = 0;
			while (total < count)
			{
				int read = stream.Read(buffer, offset + total, count - total);
				if (read <= 0)
				{
					break;
				}
				total += read;
			}
			return total;
		}

		public static void nfcel(Stream stream, byte[] buffer, int offset, int count) {
			long remaining = 0L;
			vsvhi(stream, buffer, offset, count, ref remaining);
		}

		public static void vsvhi(Stream stream, byte[] buffer, int offset, int count, ref long remaining) {
			int read = kbvlf(stream, buffer, offset, count);
			// Subtracted before the check, so remaining counts the bytes consumed even when the
			// read falls short and throws.
			remaining -= (long)read;
			if (read < count)
			{
				throw new InvalidOperationException("Not enough data within the stream.");
			}
		}

		public static ushort btgcr(Stream stream, byte[] buffer, int offset) {
			nfcel(stream, buffer, offset, 2);
			return vvics(buffer, ref offset);
		}

		public static ushort fkcrs(Stream stream, byte[] buffer, int offset, ref long remaining) {
			nfcel(stream, buffer, offset, 2);
			// Only reached after nfcel succeeded, so the counter drops by exactly the two bytes
			// read.
			remaining -= 2L;
			return vvics(buffer, ref offset);
		}

		public static uint ifmjx(Stream stream, byte[] buffer, int offset) {
			nfcel(stream, buffer, offset, 4);
			return bqard(buffer, ref offset);
		}

		public static uint rvmti(Stream stream, byte[] buffer, int offset, ref long remaining) {
			nfcel(stream, buffer, offset, 4);
			remaining -= 4L;
			return bqard(buffer, ref offset);
		}

		public static ushort vvics(byte[] buffer, ref int offset) {
			// Low byte first: bytes 0x34, 0x12 yield 0x1234, and offset advances by 2.
			return (ushort)(buffer[offset++] | (buffer[offset++] << 8));
		}

		public static uint bqard(byte[] buffer, ref int offset) {
			return (uint)(buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24));
		}

		public static long yzjpr(byte[] buffer, ref int offset) {
			// Low word first. The (long)(uint) widening keeps the high word from sign-extending: a
			// high word of 0xFFFFFFFF gives 0xFFFFFFFF00000000.
			return (uint)bqard(buffer, ref offset) | ((long)(uint)bqard(buffer, ref offset) << 32);
		}

		public static void lswmg(ushort value, byte[] buffer, ref int offset) {
			buffer[offset++] = (byte)value;
			buffer[offset++] = (byte)(value >> 8);
		}

		public static void azesx(uint value, byte[] buffer, ref int offset) {
			buffer[offset++] = (byte)value;
			buffer[offset++] = (byte)(value >> 8);
			buffer[offset++] = (byte)(value >> 16);
			buffer[offset++] = (byte)(value >> 24);
		}

		public static void isshu(long value, byte[] buffer, ref int offset) {
			buffer[offset++] = (byte)value;
			buffer[offset++] = (byte)(value >> 8);
			buffer[offset++] = (byte)(value >> 16);
			buffer[offset++] = (byte)(value >> 24);
			buffer[offset++] = (byte)(value >> 32);
			buffer[offset++] = (byte)(value >> 40);
			buffer[offset++] = (byte)(value >> 48);
			buffer[offset++] = (byte)(value >> 56);
		}

		public static string zgbyn(byte[] buffer, ref int offset, int count, Encoding encoding) {
			string result = encoding.GetString(buffer, offset, count);
			offset += count;
			return result;
		}

		/// <summary>
		/// Sets count bytes from offset to value. Runs of four or more seed four bytes and then
		/// double the filled block with Array.Copy.
		/// </summary>
		public static void gldkp(byte[] buffer, int offset, int count, byte value) {
			if (count < 4)
			{
				while (count-- > 0)
				{
					buffer[offset++] = value;
				}
				return;
			}
			buffer[offset] = value;
			buffer[offset + 1] = value;
			buffer[offset + 2] = value;
			buffer[offset + 3] = value;
			int filled = 4;
			while (filled < count)
			{
				// Copies from the filled prefix, never more than what is left. For count 10 it
				// copies 4 (filled 8), then 2 (filled 10), so no write passes offset+count.
				Array.Copy(buffer, offset, buffer, offset + filled, Math.Min(filled, count - filled));
				filled <<= 1;
			}
		}
	}
}
