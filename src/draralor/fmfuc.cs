namespace draralor
{
	using System;
	using System.Threading;

	/// <summary>
	/// A reference-counted object. When the count drops to zero, mqwlq runs; by default it hands
	/// the held resource (or the object itself) to the release action.
	/// </summary>
	internal abstract class fmfuc<T> where T : class
	{
		private readonly Action<T> releaseAction;
		private readonly T resource;
		private int count;

		protected fmfuc(int initialCount, Action<T> releaseAction)
			: this(initialCount, null, releaseAction)
		{
		}

		protected fmfuc(int initialCount, T resource, Action<T> releaseAction)
		{
			this.count = initialCount;
			this.resource = resource;
			this.releaseAction = releaseAction;
		}

		/// <summary>
		/// Sets the count.
		/// </summary>
		protected void eygnx(int referenceCount)
		{
			Volatile.Write(ref count, referenceCount);
		}

		/// <summary>
		/// Adds a reference and returns the new count.
		/// </summary>
		public int gukjf()
		{
			return Interlocked.Increment(ref count);
		}

		/// <summary>
		/// Releases a reference and returns the new count; the last release runs mqwlq.
		/// </summary>
		public int gtiqj()
		{
			int value = Interlocked.Decrement(ref count);
			if (value == 0)
			{
				mqwlq();
			}
			return value;
		}

		protected virtual void mqwlq()
		{
			if (releaseAction != null)
			{
				releaseAction(resource ?? this as T);
			}
		}
	}
}
