namespace draralor
{
	/// <summary>
	/// Array view helpers.
	/// </summary>
	internal static class qyepl
	{
		/// <summary>
		/// The two views one after the other.
		/// </summary>
		public static dzieq<T> eknah<T>(dzieq<T> first, dzieq<T> second)
		{
			if (first.hgfpu)
			{
				return second;
			}
			if (second.hgfpu)
			{
				return first;
			}
			return new dzieq<T>(first, second);
		}

		/// <summary>
		/// Sets the items of the view to their default value.
		/// </summary>
		public static void njwqo<T>(dzieq<T> view)
		{
			for (int i = 0; i < view.pgxxk; i++)
			{
				view[i] = default(T);
			}
		}
	}
}
