namespace draralor
{
	/// <summary>
	/// Creates array views (dzieq) over arrays.
	/// </summary>
	internal static class supcr
	{
		/// <summary>
		/// A view of the whole array.
		/// </summary>
		public static dzieq<T> yhtgy<T>(T[] array)
		{
			return new dzieq<T>(array);
		}

		/// <summary>
		/// A view of count items from offset.
		/// </summary>
		public static dzieq<T> wckdr<T>(T[] array, int offset, int count)
		{
			return new dzieq<T>(array, offset, count);
		}

		/// <summary>
		/// A view of count items from offset.
		/// </summary>
		public static dzieq<T> fekfo<T>(T[] array, int offset, int count)
		{
			return new dzieq<T>(array, offset, count);
		}

		/// <summary>
		/// A view of the items from offset to the end of the array.
		/// </summary>
		public static dzieq<T> yvchb<T>(T[] array, int offset)
		{
			return new dzieq<T>(array, offset);
		}
	}
}
