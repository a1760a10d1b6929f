namespace draralor
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// A thread-safe collection kept in insertion order.
	/// </summary>
	internal class hbeuc<T> : IEnumerable<T>
	{
		private readonly LinkedList<T> items = new LinkedList<T>();

		/// <summary>
		/// The number of items.
		/// </summary>
		public int embqq
		{
			get { lock (items) { return items.Count; } }
		}

		/// <summary>
		/// The item at the index, counted in insertion order.
		/// </summary>
		public T this[int index]
		{
			get
			{
				lock (items)
				{
					if (index < 0 || index >= items.Count)
					{
						throw new System.ArgumentOutOfRangeException("index");
					}
					LinkedListNode<T> node = items.First;
					for (int i = 0; i < index; i++)
					{
						node = node.Next;
					}
					return node.Value;
				}
			}
		}

		/// <summary>
		/// Adds an item.
		/// </summary>
		public void kkaoc(T item)
		{
			lock (items) { items.AddLast(item); }
		}

		/// <summary>
		/// Adds items.
		/// </summary>
		public void cmwvf(IEnumerable<T> values)
		{
			lock (items)
			{
				foreach (T item in values)
				{
					items.AddLast(item);
				}
			}
		}

		/// <summary>
		/// Removes an item; false when it is not there.
		/// </summary>
		public bool faemp(T item)
		{
			lock (items) { return items.Remove(item); }
		}

		/// <summary>
		/// Removes all items.
		/// </summary>
		public void idphe()
		{
			lock (items) { items.Clear(); }
		}

		/// <summary>
		/// Removes and returns the oldest item, or nothing when empty.
		/// </summary>
		public deqwe<T> qkxfw()
		{
			lock (items)
			{
				if (items.Count == 0)
				{
					return deqwe<T>.pmvke;
				}
				T item = items.First.Value;
				items.RemoveFirst();
				return jjgzg.fxdua(item);
			}
		}

		/// <summary>
		/// True when the item is in the collection.
		/// </summary>
		public bool wgdje(T item)
		{
			lock (items) { return items.Contains(item); }
		}

		/// <summary>
		/// A snapshot of the items.
		/// </summary>
		public T[] ifqbu()
		{
			lock (items)
			{
				T[] array = new T[items.Count];
				items.CopyTo(array, 0);
				return array;
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			return ((IEnumerable<T>)ifqbu()).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
