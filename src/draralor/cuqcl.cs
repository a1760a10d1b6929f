namespace draralor
{
	using System.Collections.Generic;

	/// <summary>
	/// Sequence helpers.
	/// </summary>
	internal static class cuqcl
	{
		/// <summary>
		/// A sequence of the one item.
		/// </summary>
		public static IEnumerable<T> qynjv<T>(T item)
		{
			yield return item;
		}
	}
}
