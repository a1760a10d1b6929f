using System;
using System.Collections.Concurrent;

namespace draralor
{
	/// <summary>
	/// Base class for efficient pooling of items. Manages a stack of object which is continuously used and reused.
	/// </summary>
	/// <typeparam name="T">Return type of items you pool.</typeparam>
	/// <remarks>
	/// This class is good for activities that require intense repetitive calculations (mathematical operations), encoding,
	///  message formatting etc. You can quickly create a pooling mechanism by using the <see cref="DelegateObjectPool{T}"/> subclass,
	///  but often you may want a custom object pooling logic.
	/// </remarks>
	internal abstract class mtwck<T>: IDisposable
	{
		/// <summary>
		/// Initializes a new <see cref="ObjectPool{T}"/> instance.
		/// </summary>
		/// <param name="maxSize">Maximum number of items to keep in the pool.</param>
		protected mtwck(int maxSize)
		{
			// maxSize fixes the stack capacity for the pool's lifetime. With 0, every Release
			// destroys its item; a negative value throws OverflowException here.
			this.items = new T[maxSize];
		}

		/// <summary>
		/// Allocates a pooled item. If there isn't an appropriate object in the pool, it is created using the factory method.
		/// </summary>
		/// <returns>Pooled item. After use, do not forget to call <see cref="Release"/> to return it to the pool.</returns>
		public T aochv()
		{
			// Only the stack pop is locked. Create runs after the lock is left, so a slow factory
			// never blocks other callers.
			lock (this.syncRoot)
			{
				if (this.count > 0)
				{
					var pooled = this.items;
					int index;
					// Pops from the top, so the most recently released item is handed out first.
					count = index = count - 1;
					return pooled[index];
				}
			}
			return this.Create();
		}

		/// <summary>
		/// Allocates a pooled item wrapped in a resource that returns it to the pool when disposed.
		/// </summary>
		public jlbfq<T> AllocateResource()
		{
			T item = aochv();
			return new jlbfq<T>(item, this.gnfdd);
		}

		/// <summary>
		/// Releases a pooled item.
		/// </summary>
		/// <param name="item">The object to release.</param>
		/// <remarks>
		/// Objects released back to the pool should only be returned if they come from a call to <see cref="Allocate"/>.
		/// If the pool is already full, the item is destroyed instead.
		/// </remarks>
		public void gnfdd(T item)
		{
			// CleanUp runs before the capacity check and outside the lock, so an item that ends up
			// discarded is still cleaned up and then destroyed.
			this.CleanUp(item);
			var discard = false;
			lock (this.syncRoot)
			{
				if (this.count < this.items.Length)
				{
					int index;
					this.items[index = count] = item;
					count = index + 1;
				}
				else
				{
					discard = true;
				}
			}
			// Destroy runs after the lock is left, so it never holds up other callers of Allocate
			// or Release.
			if (discard)
			{
				this.Destroy(item);
			}
		}

		/// <summary>
		/// Takes an item from the pool if one is available.
		/// </summary>
		public bool TryAllocate(out T item)
		{
			lock (syncRoot)
			{
				if (count > 0)
				{
					// Unlike Allocate, this never calls Create. When the pool is empty, item is
					// default(T) and the result is false.
					item = items[count = count - 1];
					return true;
				}
				item = default(T);
				return false;
			}
		}

		/// <summary>
		/// Takes an item from the pool if one is available and wraps it in a resource that returns it to the pool when disposed.
		/// </summary>
		public bool TryAllocateResource(out jlbfq<T> resource)
		{
			T item;
			bool found = TryAllocate(out item);
			// resource is null when nothing was pooled, so callers must check the return value
			// first.
			resource = found ? new jlbfq<T>(item, gnfdd) : null;
			return found;
		}

		/// <summary>
		/// Destroys all items that are kept in the pool.
		/// </summary>
		public void Dispose()
		{
			// Only items currently stored are destroyed, and here Destroy runs under the lock.
			// Allocated items are not tracked, and items released afterwards are stored again.
			lock (this.syncRoot)
			{
				while (count > 0)
				{
					var pooled = this.items;
					int index;
					count = index = count - 1;
					var item = pooled[index];
					this.Destroy(item);
				}
			}
		}

		/// <summary>
		/// Creates a new instance of the pooled objects. This method should be overridden by subclasses, so that
		/// they create custom object pools.
		/// </summary>
		/// <remarks>
		/// This method is invoked by <see cref="Allocate"/> whenever the pool holds no item.
		/// </remarks>
		protected abstract T Create();

		/// <summary>
		/// This method is called before a pooled item is returned to the pool. It is passed an instance of the pooled object.
		/// </summary>
		/// <param name="item">Instance of an object being released.</param>
		protected virtual void CleanUp(T item)
		{
		}

		/// <summary>
		/// This method is called when a pooled item is disposed.
		/// </summary>
		/// <param name="item">An object that is being destroyed.</param>
		/// <remarks>
		/// If <see cref="Create" /> creates objects that needs to be explicitly destroyed (e.g. they contain a native pointer), this is where you put your code.
		/// </remarks>
		protected virtual void Destroy(T item)
		{
		}

		/// <summary>
		/// Number of objects that are in the store (i.e. ready to be dispensed when someone requests them).
		/// </summary>
		private int count;
		/// <summary>
		/// This stack limits how large the store can grow.
		/// </summary>
		private readonly T[] items;
		/// <summary>
		/// Used by the critical sections that surround access to the objects in this store.
		/// </summary>
		private readonly object syncRoot = new object();
	}
}
