using System;
using System.Runtime.CompilerServices;

namespace draralor
{
	using Math = System.Math;

	internal static class kifgr
	{
		private static Func<string, Exception> fail;

		/// <summary>
		/// This is machine byte order: big-endian bytes on big-endian machines and BitConverter's
		/// little-endian read otherwise.
		/// </summary>
		public static int ReadInt32(byte[] buffer, int off)
		{
		    return (!BitConverter.IsLittleEndian)
				? (buffer[off++] << 24) | (buffer[off++] << 16) | (buffer[off++] << 8) | buffer[off]
				: BitConverter.ToInt32(buffer, off);
		}

		/// <summary>
		/// Bytes 1 to 3 are read least significant first. n == 4 defers to the machine-order read,
		/// which matches only on little-endian machines. Any n above 4 throws.
		/// </summary>
		public static uint ReadUInt32(byte[] b, int off, int n)
		{
			switch (n)
			{
			case 0:
				return 0U;
			case 1:
				return b[off];
			case 2:
				return b[off]
					+ ((uint)b[++off] << 8);
			case 3:
				return b[off]
					+ ((uint)b[++off] << 8)
					+ ((uint)b[++off] << 16);
			case 4:
				return ReadUInt32(b, off);
			default:
				throw new ArgumentException();
			}
		}

		public static uint ReadUInt32(byte[] buffer, int off)
		{
			return (uint)ReadInt32(buffer, off);
		}

		public static long ReadInt64(byte[] buffer, int off)
		{
			if (!BitConverter.IsLittleEndian)
			{
				long lo = (uint)(buffer[  off] | buffer[++off] << 8 | buffer[++off] << 16 | buffer[++off] << 24);
				long hi = buffer[++off] | buffer[++off] << 8 | buffer[++off] << 16 | buffer[++off] << 24;
                return (hi << 32) | lo;
            }

			return BitConverter.ToInt64(buffer, off);
		}

		public static ulong ReadUInt64(byte[] b, int off)
		{
			return (ulong)ReadInt64(b, off);
		}

		public static ulong ReadUInt64(byte[] b, int off, int n)
		{
			// For 5 to 7 bytes, the first four form the low word and the rest form the high word.
			// For example, n = 6 takes bytes 4 and 5 as bits 32 to 47. An n above 8 reads just 8
			// bytes.
			if (n < 4)
				return ReadUInt32(b, off, n);

			if (n == 4)
				return ReadUInt32(b, off);

			if (n < 8)
				return ReadUInt32(b, off)
					| ((ulong)ReadUInt32(b, off + 4, n - 4) << 32);

			return ReadUInt64(b, off);
		}

		/// <summary>
		/// This writes in machine byte order, mirroring ReadInt32.
		/// </summary>
		public static void WriteInt32(int n, byte[] bs, int off)
		{
			if (!BitConverter.IsLittleEndian)
			{
				bs[off++] = (byte)(n >> 24);
				bs[off++] = (byte)(n >> 16);
				bs[off++] = (byte)(n >> 8);
				bs[off] = (byte)n;
			}
			else
			{
				bs[off++] = (byte)n;
				bs[off++] = (byte)(n >> 8);
				bs[off++] = (byte)(n >> 16);
				bs[off] = (byte)(n >> 24);
			}
		}

		/// <summary>
		/// An empty input gives one zero byte. A nonzero first byte returns the same instance. All
		/// zeroes give one zero byte.
		/// </summary>
		public static byte[] yzzmm(byte[] source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			if (source.Length <= 0)
				return new byte[1];

			if (source[0] != 0)
				return source;

			int length = GetStrippedLength(source);
			byte[] result = new byte[length];
			Array.Copy(source, source.Length - length, result, 0, length);
			return result;
		}

		public static byte[] FitToLength(byte[] source, int length, int maxLength, Func<string, Exception> createException)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			// An exact length match returns the same instance, leading zeroes included.
			if (source.Length == length)
				return source;

			// The first nonzero byte decides the size. For example, 00 00 01 02 with length 3
			// gives 00 01 02. If the significant bytes exceed length but not maxLength, the result
			// grows to fit them instead of failing.
			for (int start = 0; start < source.Length; ++start)
			{
				if (source[start] == 0)
					continue;

				int count = Math.Max(1, source.Length - start);

				if (count > length)
				{
					if (count > maxLength)
					{
						// With no factory given, the failure is an InvalidOperationException. The
						// default factory is cached in a static field on first use.
						if (createException == null)
						{
							if (fail == null)
								fail = CreateInvalidOperation;

							createException = fail;
						}

						throw createException(licmh.cubxy("The integer does not fit into the specified number of bytes ({0}, {1}).", new object[] { count, maxLength }));
					}

					length = count;
				}

				byte[] result = new byte[length];
				Array.Copy(source, start, result, length - count, count);
				return result;
			}

			// An all-zero source gives length zero bytes.
			return new byte[length];
		}

		/// <summary>
		/// This returns at least 1 for an all-zero array so a zero value keeps one byte. Null gives
		/// 0.
		/// </summary>
		public static int GetStrippedLength(byte[] source)
		{
			if (source == null)
				return 0;

			if (source[0] != 0)
				return source.Length;

			for (int i = 0; i < source.Length; ++i)
			{
				if (source[i] != 0)
					return Math.Max(1, source.Length - i);
			}

			return 1;
		}

		/// <summary>
		/// A first byte of 0x80 or more would read as negative, so one zero byte is prepended.
		/// Empty input gives a single zero byte.
		/// </summary>
		public static byte[] EnsureNonNegative(byte[] value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			if (value.Length == 0)
				return new byte[1];

			if (value[0] >= 128)
				value = PadLeft(value, value.Length + 1);

			return value;
		}

		/// <summary>
		/// A source already at least length long is returned as is, not truncated.
		/// </summary>
		public static byte[] PadLeft(byte[] source, int length)
		{
			if (source.Length >= length)
				return source;

			byte[] result = new byte[length];
			source.CopyTo(result, length - source.Length);
			return result;
		}

		public static byte[] gvxvn(byte[] source)
		{
			if (source.Length == 0)
				return new byte[1];

			byte first = source[0];

			// A top bit set would read as negative, so a zero byte is prepended.
			if (first >= 128)
			{
				byte[] extended = new byte[source.Length + 1];
				source.CopyTo(extended, 1);
				return extended;
			}

			if (first > 0)
				return source;

			// This drops redundant zero bytes but keeps one zero in front of a byte of 0x80 or
			// more, so the value stays positive in two's complement. For example, 00 00 80 01
			// becomes 00 80 01, 00 00 05 becomes 05, and 00 80 is returned unchanged.
			for (int i = 1; i < source.Length; ++i)
			{
				byte current = source[i];

				if (current == 0)
					continue;

				if (current >= 128)
				{
					if (i == 1)
						return source;

					--i;
				}

				byte[] result = new byte[source.Length - i];
				Array.Copy(source, i, result, 0, result.Length);
				return result;
			}

			// All zero bytes give a single zero byte.
			return new byte[1];
		}

		public static byte[] PadWithLeadingZeroes(byte[] value, int requiredLength)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			if (requiredLength < 0)
				throw new ArgumentOutOfRangeException("requiredLength");

			int excess = value.Length - requiredLength;

			// Surplus leading bytes may be dropped only if they are zero. For example, 00 00 12
			// with requiredLength 2 gives 00 12, while 01 00 12 throws.
			if (excess > 0)
			{
				for (int i = 0; i < excess; i++)
					if (value[i] != 0)
						throw new ArgumentException(licmh.cubxy("Value is too long. Expected {0}, got {1}.", new object[] { requiredLength, value.Length }));

				byte[] result = new byte[requiredLength];
				Array.Copy(value, excess, result, 0, result.Length);
				return result;
			}

			if (excess < 0)
			{
				byte[] tmp = new byte[requiredLength];
				Array.Copy(value, 0, tmp, -excess, value.Length);
				return tmp;
			}

			return value;
		}

		public static byte[] Concatenate(params byte[][] v)
		{
			int i = 0;
			foreach (byte[] a in v)
			{
				i += a.Length;
			}
			// Empty arrays are skipped. A null element throws while the total is being summed.
			byte[] rv = new byte[i]; i = 0;
			foreach (byte[] a in v)
			{
				if (a.Length > 0)
				{
					Array.Copy(a, 0, rv, i, a.Length);
					i += a.Length;
				}
			}
			return rv;
		}

		public static byte[] Concatenate(byte[] a, byte[] b)
		{
			int aLength = a.Length;
			int bLength = b.Length;
			byte[] c = new byte[aLength + bLength];
			a.CopyTo(c, 0);
			b.CopyTo(c, aLength);
			return c;
		}

		public static bool aucbp(byte[] a, byte[] b)
		{
			// The same instance, including two nulls, is equal. Exactly one null is unequal.
			if (ReferenceEquals(a, b))
				return true;

			if (a == null || b == null)
				return false;

			if (a.Length != b.Length)
				return false;

			for (int i = 0; i < a.Length; ++i)
			{
				if (a[i] != b[i])
					return false;
			}

			return true;
		}

		public static bool AreEqual(byte[] a, int aFromIndex, byte[] b, int bFromIndex,
			int length)
		{
			// Two nulls compare equal no matter what the offsets and length are.
			if (a == null)
				return b == null;

			if (b == null)
				return false;

			vcxwq.tsqes(a, aFromIndex, length);
			vcxwq.tsqes(b, bFromIndex, length);

			for (int i = 0; i < length; ++i)
			{
				if (a[aFromIndex + i] != b[bFromIndex + i])
					return false;
			}

			return true;
		}

		/*
		 * BEWARE: Make sure this method does not get inlined!
		 */
		[MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
		public static bool uumwp(byte[] a, int aOff, byte[] b, int bOff, int len)
		{
			if (a == null)
				return b == null;

			if (b == null)
				return false;

			vcxwq.tsqes(a, aOff, len);
			vcxwq.tsqes(b, bOff, len);

			bool differs = false;

			for (int i = 0; i < len; ++i)
			{
				// Every byte pair is compared and ORed into one flag with no early exit, so the
				// running time depends on len and not on where the first difference lies.
				differs |= (a[aOff] != b[bOff]);
				++aOff;
				++bOff;
			}

			return !differs;
		}

		/*
		 * BEWARE: Make sure this method does not get inlined!
		 */
		[MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
		internal static bool ConstantTimeAreEqual(dzieq<byte> a, dzieq<byte> b)
		{
            // Both inputs flagged this way count as equal without a byte scan, and a length
            // mismatch returns at once, so only the contents are compared in constant time.
            if (a.hgfpu && b.hgfpu)
                return true;

            if (a.vjgxz != b.vjgxz)
				return false;

			bool differs = false;

			int i = 0, last = a.vjgxz;
			// This loop compares 16 bytes per pass. The full pass below then covers every index as
			// well, including any tail.
			while (i + 15 < last)
			{
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
				differs |= (a[i] != b[i]); ++i;
			}

			for (int j = 0; j < last; ++j)
			{
				differs |= (a[j] != b[j]);
			}

			return !differs;
		}

		public static byte[] zpzfg(this byte[] buffer)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			return (byte[])buffer.Clone();
		}

		public static byte[] hfywh(this byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			vcxwq.tsqes(buffer, offset, count);

			byte[] result = new byte[count];
			Array.Copy(buffer, offset, result, 0, count);
			return result;
		}

		public static byte[] CopyOfRange(byte[] buffer, int offset, int count)
		{
			if (buffer == null) throw new ArgumentNullException("buffer");
			// The whole-range case returns the same instance, so writes through the result change
			// the source.
			if (offset == 0 && count == buffer.Length) return buffer;

			return hfywh(buffer, offset, count);
		}

		/// <summary>
		/// Only same-array overlap where the target starts after the source counts. A target at or
		/// before the source is safe to fill forwards.
		/// </summary>
		public static bool OverlapsForward(byte[] source, int sourceOff, byte[] target, int targetOff, int length)
		{
			if (ReferenceEquals(source, target) && sourceOff < targetOff)
				return sourceOff + length > targetOff;

			return false;
		}

		public static void mtlzh(byte[] x, int xOff, byte[] y, int yOff, byte[] output, int outputOff, int length)
		{
			// When output lies ahead of an input within the same array, a forward pass would
			// overwrite input bytes before reading them. The descending pass reads each byte
			// first.
			if (OverlapsForward(x, xOff, output, outputOff, length)
				|| OverlapsForward(y, yOff, output, outputOff, length))
			{
				XorBackward(x, xOff, y, yOff, output, outputOff, length);
				return;
			}

			XorForward(x, xOff, y, yOff, output, outputOff, length);
		}

		private static void XorForward(byte[] x, int xOff, byte[] y, int yOff, byte[] output, int outputOff, int length)
		{
			while (length >= 4)
			{
				// Bytes are packed and unpacked in the same order, so the result is a plain
				// bytewise XOR whatever the machine byte order.
				int xWord = x[xOff++] | x[xOff++] << 8 | x[xOff++] << 16 | x[xOff++] << 24;
				int yWord = y[yOff++] | y[yOff++] << 8 | y[yOff++] << 16 | y[yOff++] << 24;
				int word = xWord ^ yWord;
				output[outputOff++] = (byte)word;
				output[outputOff++] = (byte)(word >> 8);
				output[outputOff++] = (byte)(word >> 16);
				output[outputOff++] = (byte)(word >> 24);
				length -= 4;
			}

			while (length > 0)
			{
				output[outputOff++] = (byte)(x[xOff++] ^ y[yOff++]);
				length--;
			}
		}

		private static void XorBackward(byte[] x, int xOff, byte[] y, int yOff, byte[] output, int outputOff, int length)
		{
			int last = length - 1;
			XorDescending(x, xOff + last, y, yOff + last, output, outputOff + last, length);
		}

		private static void XorDescending(byte[] x, int xLast, byte[] y, int yLast, byte[] output, int outputLast, int length)
		{
			while (length >= 4)
			{
				int xWord = x[xLast--] | x[xLast--] << 8 | x[xLast--] << 16 | x[xLast--] << 24;
				int yWord = y[yLast--] | y[yLast--] << 8 | y[yLast--] << 16 | y[yLast--] << 24;
				int word = xWord ^ yWord;
				output[outputLast--] = (byte)word;
				output[outputLast--] = (byte)(word >> 8);
				output[outputLast--] = (byte)(word >> 16);
				output[outputLast--] = (byte)(word >> 24);
				length -= 4;
			}

			while (length > 0)
			{
				output[outputLast--] = (byte)(x[xLast--] ^ y[yLast--]);
				length--;
			}
		}

		public static void WriteInt16BigEndian(byte[] buffer, int off, short value)
		{
			buffer[off++] = (byte)(value >> 8 & 0xFF);
			buffer[off] = (byte)(value & 0xFF);
		}

		public static void WriteUInt16BigEndian(byte[] buffer, int off, ushort value)
		{
			buffer[off++] = (byte)(value >> 8 & 0xFF);
			buffer[off] = (byte)(value & 0xFF);
		}

		public static void yqbiq(byte[] buffer, int off, int value)
		{
			buffer[off++] = (byte)(value >> 24 & 0xFF);
			buffer[off++] = (byte)(value >> 16 & 0xFF);
			buffer[off++] = (byte)(value >> 8 & 0xFF);
			buffer[off] = (byte)(value & 0xFF);
		}

		public static void WriteUInt32BigEndian(byte[] buffer, int off, uint value)
		{
			buffer[off++] = (byte)(value >> 24 & 0xFFu);
			buffer[off++] = (byte)(value >> 16 & 0xFFu);
			buffer[off++] = (byte)(value >> 8 & 0xFFu);
			buffer[off] = (byte)(value & 0xFFu);
		}

		public static void WriteUInt32LittleEndian(byte[] buffer, int off, uint value)
		{
			buffer[off++] = (byte)(value & 0xFFu);
			buffer[off++] = (byte)(value >> 8 & 0xFFu);
			buffer[off++] = (byte)(value >> 16 & 0xFFu);
			buffer[off] = (byte)(value >> 24 & 0xFFu);
		}

		public static void mxdwn(byte[] buffer, int off, long value)
		{
			buffer[off++] = (byte)(value >> 56 & 0xFFL);
			buffer[off++] = (byte)(value >> 48 & 0xFFL);
			buffer[off++] = (byte)(value >> 40 & 0xFFL);
			buffer[off++] = (byte)(value >> 32 & 0xFFL);
			buffer[off++] = (byte)(value >> 24 & 0xFFL);
			buffer[off++] = (byte)(value >> 16 & 0xFFL);
			buffer[off++] = (byte)(value >> 8 & 0xFFL);
			buffer[off] = (byte)(value & 0xFFL);
		}

		public static void WriteUInt64LittleEndian(byte[] buffer, int off, ulong value)
		{
			buffer[off++] = (byte)(value & 0xFFUL);
			buffer[off++] = (byte)(value >> 8 & 0xFFUL);
			buffer[off++] = (byte)(value >> 16 & 0xFFUL);
			buffer[off++] = (byte)(value >> 24 & 0xFFUL);
			buffer[off++] = (byte)(value >> 32 & 0xFFUL);
			buffer[off++] = (byte)(value >> 40 & 0xFFUL);
			buffer[off++] = (byte)(value >> 48 & 0xFFUL);
			buffer[off] = (byte)(value >> 56 & 0xFFUL);
		}

		public static short ReadInt16BigEndian(byte[] buffer, int off)
		{
			// Each step shifts the value left a byte and adds the next one, so the first byte ends
			// up most significant.
			uint value = buffer[off];
			for (int i = 1; i < 2; i++)
				value = (value << 8) + buffer[++off];
			return (short)value;
		}

		public static ushort ReadUInt16BigEndian(byte[] buffer, int off)
		{
			uint value = buffer[off];
			for (int i = 1; i < 2; i++)
				value = (value << 8) + buffer[++off];
			return (ushort)value;
		}

		public static int ReadInt32BigEndian(byte[] buffer, int off)
		{
			uint value = buffer[off];
			for (int i = 1; i < 4; i++)
				value = (value << 8) + buffer[++off];
			return (int)value;
		}

		public static uint ReadUInt32BigEndian(byte[] buffer, int off)
		{
			uint value = buffer[off];
			for (int i = 1; i < 4; i++)
				value = (value << 8) + buffer[++off];
			return value;
		}

		public static long cdsvj(byte[] buffer, int off)
		{
			ulong value = buffer[off];
			for (int i = 1; i < 8; i++)
				value = (value << 8) + buffer[++off];
			return (long)value;
		}

		public static bool IsNullOrEmpty(byte[] buffer)
		{
			return buffer == null || buffer.Length == 0;
		}

		private static Exception CreateInvalidOperation(string message)
		{
			return new InvalidOperationException(message);
		}
	}
}
