namespace draralor
{
	using System.Collections.Generic;

	/// <summary>
	/// Dictionary helpers.
	/// </summary>
	internal static class sfuwb
	{
		/// <summary>
		/// The value stored under the key, or nothing.
		/// </summary>
		public static deqwe<TValue> vxskf<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key)
		{
			TValue value;
			return dictionary.TryGetValue(key, out value) ? jjgzg.fxdua(value) : deqwe<TValue>.pmvke;
		}
	}
}
