using System;

namespace draralor
{
	/// <summary>
	/// A pool of disposable items which disposes every item it destroys.
	/// </summary>
	internal class DisposingPool<T>: fmfuc<T> where T: class, IDisposable
	{
		/// <param name="initialCount">Initial number of items in the buffer.</param>
		/// <param name="disposableResource">Resource that supports <see cref="IDisposable"/> interface. </param>
		public DisposingPool(int initialCount, T disposableResource) : base(initialCount, disposableResource, disposeAction)
		{
		}

		/// <summary>
		/// A static constructor runs before any instance constructor, so this field is already set
		/// when it is passed to the base constructor.
		/// </summary>
		private static readonly Action<T> disposeAction;
		static DisposingPool()
		{
			if (cachedDisposeAction == null)
			{
				cachedDisposeAction = DisposeItem;
			}
			disposeAction = cachedDisposeAction;
		}

		private static Action<T> cachedDisposeAction;
		private static void DisposeItem(T item)
		{
			item.Dispose();
		}
	}
}
