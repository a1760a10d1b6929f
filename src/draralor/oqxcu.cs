using System;

namespace draralor
{
	/// <summary>
	/// Builds selector chains (<see cref="bkqpt{T}"/>).
	/// </summary>
	internal static class oqxcu
	{
		public static bkqpt<T> daieb<T>(Func<string, Func<string, T>>[] selectors)
		{
			return new bkqpt<T>(selectors);
		}
	}
}
