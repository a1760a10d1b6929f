using System;
using System.Threading;
using System.Collections.Concurrent;
using System.Linq;


namespace draralor
{
	/// <summary>
	/// Disposable object that can be used to temporarily set a thread-local value.
	/// </summary>
	struct DisposableValue<T> : IDisposable
	{
		private readonly ThreadLocal<T> local;

		/// <summary>
		/// Initializes a new instance of the DisposableValue class.
		/// </summary>
		/// <param name="session">The value to store in the local object.</param>
		/// <param name="local">The local object in which to store the value.</param>
		public DisposableValue(T session, ThreadLocal<T> local)
		{
			// Setting happens on construction, so the value is visible as soon as the struct
			// exists; intended for a using block.
			this.local = local;
			local.Value = session;
		}

		/// <summary>
		/// Releases the value from the local object.
		/// </summary>
		void IDisposable.Dispose()
		{
			// Resets to default(T), not to any earlier value, so nested scopes on the same local
			// do not restore the outer value.
			local.Value = default(T);
		}
	}
}
