/*
 * Builds disposable jlbfq wrappers around arrays, concatenated arrays and stream buffers. Each
 * wrapper carries a release delegate that hands the backing storage back when it is invoked. The
 * Concat and Rent overloads get their arrays from an asurg<T> via iqays, then pass them to
 * WrapSegment or WrapBuffer, whose delegates return the array through vurjf.
 */
using System;
using System.Linq;

namespace draralor
{
	/// <summary>
	/// Helper class for working with individual and chained <see cref="ArraySegment{T}">array segments</see>.
	/// </summary>
	internal static class ArraySegmentHelper
	{
		public static jlbfq<ArraySegment<T>> ConcatSegments<T>(params T[][] arrays)
		{
			var combined = Combine(arrays);
			// Combine copies every input into one array. The wrapper covers only the combined
			// total, and releasing it returns the whole array to the shared otxvx instance it came
			// from.
			return WrapSegment(combined.Item1, 0, combined.Item2, asurg<T>.otxvx);
		}

		public static jlbfq<dzieq<T>> ConcatBuffers<T>(params T[][] arrays)
		{
			var combined = Combine(arrays);
			return WrapBuffer(combined.Item1, 0, combined.Item2, asurg<T>.otxvx);
		}

		public static jlbfq<ArraySegment<T>> RentSegment<T>(int length)
		{
			return RentSegment(asurg<T>.otxvx, length);
		}

		public static jlbfq<ArraySegment<T>> RentSegment<T>(this asurg<T> pool, int length)
		{
			T[] array = pool.iqays(length);
			// The segment spans exactly length items starting at index 0, whatever the length of
			// the array that iqays returned.
			return WrapSegment(array, 0, length, pool);
		}

		public static jlbfq<dzieq<T>> RentBuffer<T>(int length)
		{
			return RentBuffer(asurg<T>.otxvx, length);
		}

		public static jlbfq<dzieq<T>> RentBuffer<T>(this asurg<T> pool, int length)
		{
			T[] array = pool.iqays(length);
			return WrapBuffer(array, 0, length, pool);
		}

		public static jlbfq<ArraySegment<T>> WrapSegment<T>(T[] array, int offset, int count, asurg<T> pool)
		{
			var segment = new ArraySegment<T>(array, offset, count);
			return new jlbfq<ArraySegment<T>>(segment, delegate (ArraySegment<T> released)
			{
				// Release passes the whole backing array, not just the segment, so offset and
				// count play no part in returning it.
				pool.vurjf(released.Array);
			});
		}

		public static jlbfq<ArraySegment<byte>> WrapStream(idvtn stream, mtwck<idvtn> pool)
		{
			return new jlbfq<ArraySegment<byte>>(new ArraySegment<byte>(stream.GetBuffer(), 0, (int)stream.Length), delegate (ArraySegment<byte> released)
			{
				// Release hands the stream itself back through gnfdd, which cleans it up and keeps
				// it if the pool has room, otherwise destroys it.
				pool.gnfdd(stream);
			});
		}

		public static jlbfq<dzieq<T>> WrapBuffer<T>(T[] array, int offset, int count, asurg<T> pool)
		{
			var buffer = new dzieq<T>(array, offset, count);
			return new jlbfq<dzieq<T>>(buffer, delegate (dzieq<T> released)
			{
				pool.vurjf(released.uwori);
			});
		}

		private static Tuple<T[], int> Combine<T>(params T[][] arrays)
		{
			// Enumerable.Sum is checked, so lengths adding up past int.MaxValue throw
			// OverflowException before anything is allocated.
			var total = arrays.Sum(delegate (T[] array)
			{
				return array.Length;
			});
			T[] result = asurg<T>.otxvx.iqays(total);
			var position = 0;
			// Inputs are copied back to back in order; for example, lengths 3 and 2 give a total
			// of 5, with the second array copied at position 3.
			foreach (var array in arrays)
			{
				Array.Copy(array, 0, result, position, array.Length);
				position += array.Length;
			}
			return new Tuple<T[], int>(result, total);
		}
	}
}
