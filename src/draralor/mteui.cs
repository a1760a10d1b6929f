namespace draralor
{
	/// <summary>
	/// The activation check. No licence key exists, so it refuses every product.
	/// </summary>
	internal static class mteui
	{
		public static void lfgif(tdkyh product)
		{
			throw new gwxiq(string.Format("{0} is not activated: no licence key is installed.", product));
		}
	}
}
