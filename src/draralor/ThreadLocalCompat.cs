/*
 * Gives each thread its own value by keying a concurrent dictionary on the calling Thread object
 * and storing each value in a Holder. Reading Value creates the current thread's holder on first
 * use through the factory, which either yields default(T) or runs the supplied initializer. An
 * exception from that initializer is stored and rethrown on every later read by the same thread.
 * Entries stay until RemoveValue, ClearAll or Dispose removes them, and every public member except
 * Dispose throws ObjectDisposedException once disposed.
 */
using System;
using System.Threading;
using System.Collections.Concurrent;
using System.Linq;
using System.Collections.Generic;

namespace draralor
{
	/// <summary>
	/// Compatibility class for those .NET runtimes that do not have an initializer in their ThreadLocal class.
	/// </summary>
	class ThreadLocalCompat<T> : IDisposable
	{
		private readonly Func<Thread, Holder> factory;
		private readonly ConcurrentDictionary<Thread, Holder> values;
		private bool disposed;

		public ThreadLocalCompat()
		{
			factory = CreateDefault;
			values = new ConcurrentDictionary<Thread, Holder>();
		}

		public ThreadLocalCompat(Func<T> valueFactory)
		{
			if (valueFactory == null)
			{
				throw new ArgumentNullException("valueFactory");
			}
			// Both return types become a Holder through its implicit conversions, so a failing
			// initializer is cached as an error rather than run again on the next read.
			factory = delegate
			{
				try
				{
					return valueFactory();
				}
				catch (Exception exception)
				{
				    return exception;
				}
			};
			values = new ConcurrentDictionary<Thread, Holder>();
		}

		private void CheckDisposed()
		{
			if (disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		private void ClearValues()
		{
			values.Clear();
		}

		public T Value
		{
			get
			{
				CheckDisposed();
				return values.GetOrAdd(Thread.CurrentThread, factory).Value;
			}
			set
			{
				CheckDisposed();
				// Assigning converts the value to a fresh Holder, which replaces any error stored
				// for this thread.
				values[Thread.CurrentThread] = value;
			}
		}

		public IList<T> Values
		{
			get
			{
				CheckDisposed();
				// Reading through GetValue throws if any thread's holder carries an initializer
				// error.
				return values.Values.Select(GetValue).ToList();
			}
		}

		public bool IsValueCreated
		{
			get
			{
				CheckDisposed();
				return values.ContainsKey(Thread.CurrentThread);
			}
		}

		public void Dispose()
		{
			if (!disposed)
			{
				Dispose(true);
				disposed = true;
				GC.SuppressFinalize(this);
			}
		}

		public void RemoveValue()
		{
			CheckDisposed();
			Holder value;
			values.TryRemove(Thread.CurrentThread, out value);
		}

		public void ClearAll()
		{
			CheckDisposed();
			ClearValues();
		}

		/// <summary>
		/// Finalization passes false and so leaves the dictionary untouched.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}
			ClearValues();
		}

		~ThreadLocalCompat()
		{
			Dispose(false);
		}

		private class Holder
		{
			private T value;
			private Exception exception;

			public T Value
			{
				get
				{
					if (Error != null)
					{
						throw Error;
					}
					return value;
				}
				private set
				{
					this.value = value;
				}
			}

			private Exception Error
			{
				get
				{
					return exception;
				}
				set
				{
					exception = value;
				}
			}

			public static implicit operator Holder(T value)
			{
				var local = new Holder();
				local.Value = value;
				return local;
			}

			public static implicit operator Holder(Exception exception)
			{
				var local = new Holder();
				local.Error = exception;
				return local;
			}
		}

		static Holder CreateDefault(Thread thread)
		{
			return (Holder)default(T);
		}

		static T GetValue(Holder holder)
		{
			return holder.Value;
		}
	}
}
