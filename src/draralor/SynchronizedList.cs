/*
 * Wraps a List<T> behind a single private lock so each call runs as one atomic step against other
 * calls on the same instance. Enumeration walks a copy taken under the lock, so other threads may
 * add or remove items during an iteration, but that iteration won't see their changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace draralor
{
	internal class SynchronizedList<T> : IEnumerable<T>
	{
		private readonly List<T> items;
		private readonly object syncRoot;

		public SynchronizedList()
		{
			items = new List<T>();
			syncRoot = new object();
		}

		public void Add(T value)
		{
			lock (syncRoot)
			{
				items.Add(value);
			}
		}

		public void AddRange(IEnumerable<T> collection)
		{
			lock (syncRoot)
			{
				items.AddRange(collection);
			}
		}

		public void Remove(T value)
		{
			lock (syncRoot)
			{
				items.Remove(value);
			}
		}

		public bool Contains(T value)
		{
			lock (syncRoot)
			{
				return items.Contains(value);
			}
		}

		public List<T> GetSnapshot()
		{
			lock (syncRoot)
			{
				var list = new List<T>(items);
				return list;
			}
		}

		public int Count
		{
			get
			{
				lock (syncRoot)
				{
					return items.Count;
				}
			}
		}

		/// <summary>
		/// Removes and returns the head in one locked step, so two threads can't take the same
		/// item; an empty list yields jjgzg.pbivd&lt;T&gt;(), otherwise the head is wrapped with
		/// jjgzg.fxdua before it is removed.
		/// </summary>
		public deqwe<T> TakeFirst()
		{
			lock (syncRoot)
			{
				if (items.Count == 0)
				{
					return jjgzg.pbivd<T>();
				}
				var result = jjgzg.fxdua(items[0]);
				items.RemoveAt(0);
				return result;
			}
		}

		public T[] ToArray()
		{
			lock (syncRoot)
			{
				return items.ToArray();
			}
		}

		#region IEnumerable<T> Members

		public IEnumerator<T> GetEnumerator()
		{
			return GetSnapshot().GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		public T this[int index]
		{
			get
			{
				lock (syncRoot)
				{
					return items[index];
				}
			}
		}

		public void Clear()
		{
			lock (syncRoot)
			{
				items.Clear();
			}
		}
	}
}
