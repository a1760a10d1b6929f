using System;


using System.Threading;



namespace draralor

{
	/// <summary>

	/// Represents a reference to reference type. All access to the value is atomic.

	/// </summary>

	internal class kpurs<T0>

		where T0 : class

	{

		T0 currentValue;



		/// <summary>

		/// Initializes <see cref="kpurs{T0}"/> class.

		/// </summary>

		public kpurs()

		{

			currentValue = default(T0);

		}



		/// <summary>

		/// Initializes <see cref="kpurs{T0}"/> class with specified value.

		/// </summary>

		public kpurs(T0 value)

		{

			currentValue = value;

		}



		/// <summary>

		/// Retrieves the current value.

		/// </summary>

		public T0 gxujb

		{

			get { return currentValue; }

		}



		/// <summary>

		/// Sets new value and returns the original value.

		/// </summary>

		public T0 kcytw(T0 newValue)

		{

			T0 original = currentValue;

			for (; ; )

			{

				T0 comparand = original;



				// The loop retries until the value read as comparand is the one replaced, then
				// returns that previous value.
				original = Interlocked.CompareExchange<T0>(ref currentValue, newValue, comparand);



				if (object.Equals(original, comparand))

					return original;

			}

		}



		/// <summary>

		/// Sets the new value, unless the value was changed concurrently.

		/// </summary>

		/// <returns><c>true</c> if the new value was set, <c>false</c> otherwise.</returns>

		public bool TrySet(T0 newValue)

		{

			T0 original = currentValue;

			// This is a single attempt. It fails if another thread changed the value between the
			// read and the exchange.
			T0 comparand = Interlocked.CompareExchange<T0>(ref currentValue, newValue, original);



			return object.Equals(original, comparand);

		}



		/// <summary>

		/// Sets the new value depending on the current value by user-specified function.

		/// </summary>

		/// <returns><c>true</c> if the existing value was changed, <c>false</c> otherwise.</returns>

		public bool njyox(T0 newValue, Func<T0, T0, bool> comparer)

		{

			T0 current = currentValue;



			// The comparer receives the current value and then the new one. Returning false leaves
			// the stored value untouched.
			if (!comparer(current, newValue))

				return false;



			// The exchange can still fail if the value changed after the comparer ran, and there
			// is no retry.
			T0 original = Interlocked.CompareExchange<T0>(ref currentValue, newValue, current);



			return object.Equals(current, original);

		}



		/// <summary>

		/// Implicitly converts this instance to the value. Example: 

		/// Atomic&lt;string&gt; atomicString = new Atomic&lt;string&gt;();

		/// string value = atomicString;

		/// </summary>

		static public implicit operator T0(kpurs<T0> atomic)

		{

			// A null holder converts to null instead of throwing.
			if (atomic == null)

				return default(T0);



			return atomic.gxujb;

		}

	}

}
