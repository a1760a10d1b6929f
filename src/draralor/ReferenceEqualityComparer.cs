using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace draralor
{
	/// <summary>
	/// An implementation of equality comparers that implements object equality. That is, only the reference is compared,
	/// the result of invoking <see cref="Object.Equals(object)" /> is not considered.
	/// </summary>
	internal class ReferenceEqualityComparer<T>: IEqualityComparer<T> where T: class
	{
		/// <summary>
		/// This comparer instance may be used to avoid allocations.
		/// </summary>
		public static ReferenceEqualityComparer<T> Instance = new ReferenceEqualityComparer<T>();

		/// <summary>
		/// Determines whether the specified object instances are considered equal.
		/// </summary>
		/// <returns>
		/// true if the specified objects are equal; otherwise, false.
		/// </returns>
		/// <param name="x">The first object to compare.</param>
		/// <param name="y">The second object to compare.</param>
		public bool Equals(T x, T y)
		{
			// Two nulls compare equal; null and any instance do not.
			return object.ReferenceEquals(x, y);
		}

		/// <summary>
		/// Returns a hash code for the specified object.
		/// </summary>
		/// <returns>
		/// A hash code for the specified object.
		/// </returns>
		/// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param>
		public int GetHashCode(T obj)
		{
			// This ignores any GetHashCode override, which keeps it consistent with
			// ReferenceEquals. A null argument gives 0.
			return RuntimeHelpers.GetHashCode(obj);
		}
	}
}
