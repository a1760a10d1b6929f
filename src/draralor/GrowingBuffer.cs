using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace draralor
{
	/// <summary>
	///  Represents a buffer that grows as data is inserted and shrinks as data is removed. See remarks for usage.
	/// </summary>
	/// <remarks>
	/// This class manages a region of memory ("buffer") and allows its user to insert data to its end or remove
	///  it from the beginning. The class mitigates wasted memory by using a pooled buffer.
	///
	/// <para>
	///  There are two fundamental methods of manipulating the buffer: removal from the front which effectively reduces available
	///  data by the amount that was removed, and insertion which effectively appends data to the buffer.
	///  You can typically alternate between the two to consume received data and accumulate data to be sent. Both removal and insertion
	///  take an argument which instructs the buffer how many items to remove or insert. Because this number can only be
	///  determined after a call to a data handler, there are overloads of these methods that invoke a data handler
	///  and update the buffer using its result:
	/// </para>
	///
	/// <list type="bullet">
	/// <item>
	///     <term><see cref="ReadFrom" /></term>
	///     <description>This methods may be used to "add" data to the buffer. It will present you with the tail of the buffer as an <see cref="ArraySegment{T}" />
	///     which you can write into using a data handler.</description>
	/// </item>
	/// <item>
	///         <term><see cref="WriteTo" /></term>
	///         <description>This methods may be used to "remove" data from the buffer. It will present you with the head of the buffer as an <see cref="ArraySegment{T}" />
	///         which you can read from a data handler.</description>
	///     </item>
	///     </list>
	///
	///     <para>
	///     Note that you can combine <see cref="Produce"/> and <see cref="Consume"/> and other methods that give you access
	///     to the underlying buffer (such as <see cref="Head()"/> and <see cref="Tail"/>) to manipulate data without invoking the above
	///     overloads.
	///     </para>
	/// </remarks>
	/// <threadsafety static="true" instance="false">
	/// This class is not thread safe.
	/// </threadsafety>
	internal class GrowingBuffer<T>: IDisposable
	{
		/// <summary>
		/// Creates a new instance of <see cref="GrowingBuffer{T}" />.
		/// </summary>
		/// <param name="minSize">Minimum buffer size.</param>
		public GrowingBuffer(int minSize)
		{
			// Capacity is the length of the array from iqays, and minSize is passed to it
			// unchanged.
			this.buffer = asurg<T>.otxvx.iqays(minSize);
		}

		#region Inspectors

		/// <summary>
		/// Returns the number of contiguous elements available.
		/// </summary>
		public int Count
		{
			get { return this.count; }
			private set { this.count = value; }
		}

		/// <summary>
		/// Returns how many items will fit in the underlying buffer before a resize is necessary.
		/// </summary>
		public int Capacity
		{
			get { return this.buffer.Length; }
		}

		#endregion

		#region Consumption and production

		/// <summary>
		/// Reports how many items were added to the buffer, effectively increasing its length.
		/// </summary>
		/// <param name="itemCount">Number of items that were added.</param>
		public void Produce(int itemCount)
		{
			if (itemCount <= 0)
			{
				return;
			}
			// The free space lies after the data and does not include the consumed gap before
			// offset. Length 16, offset 4, Count 8 allows at most 4 items.
			if (itemCount > this.buffer.Length - Count - offset)
			{
				throw new ArgumentOutOfRangeException();
			}
			this.Count += itemCount;
		}

		/// <summary>
		/// Discards the buffer contents.
		/// </summary>
		public void Clear()
		{
			// offset is left unchanged; the next Tail or EnsureCapacity moves the start back to 0.
			this.Count = 0;
		}

		/// <summary>
		/// Notifies the buffer that the first N items have been consumed, effectively deleting data at its head.
		/// </summary>
		/// <param name="itemCount">Number of items that were consumed.</param>
		public void Consume(int itemCount)
		{
			// Both fields move together, so offset + Count still marks the end of the data.
			// Nothing checks itemCount against Count.
			this.offset += itemCount;
			this.Count -= itemCount;
		}

		#endregion

		#region Disposable

		/// <summary>
		/// Releases any underlying resources.
		/// </summary>
		public void Dispose()
		{
			// Exchange makes a second Dispose, or a Dispose after Detach, find null and return, so
			// the array is passed to vurjf only once.
			var released = System.Threading.Interlocked.Exchange(ref buffer, null);
			if (released == null)
			{
				return;
			}
			asurg<T>.otxvx.vurjf(released);
		}

		/// <summary>
		/// Detaches the underlying buffer and returns its contents as a resource that returns the memory to the pool when disposed.
		/// </summary>
		public jlbfq<ArraySegment<T>> Detach()
		{
			// buffer is nulled so a later Dispose does not release the detached array a second
			// time. Detaching twice throws.
			var detached = System.Threading.Interlocked.Exchange(ref this.buffer, null);
			if (detached == null)
			{
				throw new ObjectDisposedException("array");
			}
			// The segment keeps the current offset and Count. The data is not moved to index 0.
			return ArraySegmentHelper.WrapSegment(detached, this.offset, this.Count,
			draralor.asurg<T>.otxvx);
		}

		/// <summary>
		/// Ensures that the underlying buffer has enough space for at least the specified amount of items.
		/// </summary>
		/// <param name="capacity">Minimum number of items that need to fit in the buffer. If this size is already present,
		/// this method does nothing.</param>
		public void EnsureCapacity(int capacity)
		{
			if (capacity <= this.Capacity)
			{
				return;
			}
			// The data is copied out before the old array is handed to vurjf. Capacity 8, offset
			// 3, Count 5 and EnsureCapacity(12) move items 3..7 to 0..4 of the new array.
			var resized = draralor.asurg<T>.otxvx.iqays(capacity);
			Array.Copy(this.buffer, this.offset, resized, 0, this.Count);
			draralor.asurg<T>.otxvx.vurjf(this.buffer);
			// The copy placed the data at index 0, so offset must be reset to match.
			this.offset = 0;
			this.buffer = resized;
		}

		#endregion

		#region Inserters

		/// <summary>
		/// Gets an <see cref="ArraySegment{T}" /> that represents the data in the buffer.
		/// </summary>
		/// <remarks>
		///  When you're done reading, use <see cref="Consume" /> method to
		/// remove the read number of items from the buffer.
		/// </remarks>
		public ArraySegment<T> Head()
		{
			// The segment shares the array. After EnsureCapacity, Tail, Detach or Dispose it no
			// longer reflects the buffer.
			return new ArraySegment<T>(this.buffer, offset, this.Count);
		}

		/// <summary>
		/// Gets an <see cref="ArraySegment{T}" /> of specified length that represents the data at the head of the buffer.
		/// </summary>
		/// <param name="length">Length of the returned segment.</param>
		public ArraySegment<T> Head(int length)
		{
			if (length > Count)
			{
				throw new ArgumentOutOfRangeException("length", "Not enough items in the buffer");
			}
			return new ArraySegment<T>(this.buffer, offset, length);
		}

		/// <summary>
		/// Gets a buffer of specified length that represents the data at the head of the buffer.
		/// </summary>
		/// <param name="length">Length of the returned buffer.</param>
		/// <remarks>
		/// When you're done, use <see cref="Consume" /> method to remove the read number of items from the buffer.
		/// </remarks>
		public dzieq<T> HeadBuffer(int length)
		{
			if (length > Count)
			{
				throw new ArgumentOutOfRangeException("length", "Not enough items in the buffer");
			}
			return new dzieq<T>(this.buffer, offset, length);
		}

		private void Compact()
		{
			var start = this.offset;
			if (start > 0)
			{
				if (Count > 0)
				{
					// Array.Copy handles overlapping ranges within one array, so data can be moved
					// down in place. An empty buffer just resets offset.
					Array.Copy(this.buffer, offset, this.buffer, 0, Count);
				}
				this.offset = 0;
			}
		}

		/// <summary>
		/// Gets an <see cref="ArraySegment{T}" /> that can be written to and represents the free space in the buffer.
		/// </summary>
		/// <remarks>
		/// You may overwrite the returned <see cref="ArraySegment{T}">array segment</see> to accept more data.
		///  When you're done, use <see cref="Produce" /> method to mark the received number of items as occupied.
		/// <para />
		/// Before returning the segment, the data is moved to the start of the buffer.
		/// You can use <see cref="EnsureCapacity" /> to make sure enough space is available.
		/// </remarks>
		public ArraySegment<T> Tail()
		{
			// Compacting first makes all free space contiguous after the data. Length 16, offset
			// 4, Count 8 gives a tail from 8 to 15, 8 items long.
			this.Compact();
			var start = offset + this.Count;
			return new ArraySegment<T>(this.buffer, start, this.buffer.Length - start);
		}

		/// <summary>
		/// Passes the data in the buffer to a writer routine and removes as many items as it reports.
		/// </summary>
		/// <param name="writer">Routine that reads from the head of the buffer and returns the number of items it took.</param>
		/// <returns>
		/// The return value of the <paramref name="writer" /> routine.
		/// </returns>
		public int WriteTo(uunar<T> writer)
		{
			var segment
				= this.Head();
			var result = writer(segment);
			// The writer's result must not exceed Head's Count, because Consume takes it as given.
			Consume(result);
			return result;
		}

		#endregion

		#region Remover

		/// <summary>
		/// Passes the data in the buffer to an asynchronous writer routine and removes as many items as it reports.
		/// </summary>
		/// <param name="writer">Routine that reads from the head of the buffer and returns the number of items it took.</param>
		public async Task WriteToAsync(aqode<T> writer)
		{
			// The segment refers to the current array, so the buffer must not be resized,
			// compacted or disposed until the writer's task completes.
			var segment = this.Head();
			var result = await writer(segment).ConfigureAwait(false);
			this.Consume(result);
		}

		/// <summary>
		/// Passes the free space of the buffer to a reader routine and marks as many items as it reports as occupied.
		/// </summary>
		/// <param name="reader">Routine that fills the tail of the buffer and returns the number of items it stored.</param>
		/// <returns>
		/// The return value of the <paramref name="reader" /> routine.
		/// </returns>
		/// <remarks>
		/// Note that the obtained segment must no longer be used once the <paramref name="reader" /> routine
		/// returns, because the underlying memory may be re-allocated.
		/// </remarks>
		public int ReadFrom(uunar<T> reader)
		{
			ArraySegment<T> segment
			= this.Tail();
			var result = reader(segment);
			// A result above the tail length makes Produce throw ArgumentOutOfRangeException. Zero
			// or a negative result leaves Count unchanged.
			Produce(result);
			return result;
		}

		/// <summary>
		/// Passes the free space of the buffer to an asynchronous reader routine and marks as many items as it reports as occupied.
		/// </summary>
		/// <param name="reader">Routine that fills the tail of the buffer and returns the number of items it stored.</param>
		/// <returns>
		/// The value returned by the <paramref name="reader" />.
		/// </returns>
		public async Task<int> ReadFromAsync(aqode<T> reader)
		{
			var segment
				= this.Tail();
			// The segment stays valid only while no other call resizes, compacts or disposes the
			// buffer before the reader's task completes.
			var result = await reader(segment).ConfigureAwait(false);
			this.Produce(result);
			return result;
		}

		#endregion

		/// <summary>
		/// Items of type <typeparamref name="T" /> representing contents of the buffer.
		/// </summary>
		private T[] buffer;
		/// <summary>
		/// Offset of the first item of the buffer.
		/// </summary>
		private int offset;
		/// <summary>
		/// Length of the occupied buffer space, in items.
		/// </summary>
		private int count;
	}
}
