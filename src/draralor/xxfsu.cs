namespace draralor
{
	/// <summary>
	/// Buffer range checks.
	/// </summary>
	internal static class xxfsu
	{
		/// <summary>
		/// Determines whether output written at <paramref name="outputOffset"/> of the same array would overwrite input
		/// (at <paramref name="inputOffset"/>, <paramref name="inputCount"/> bytes) before it is read: the output starts
		/// inside the input, after its start.
		/// </summary>
		public static bool apkgc(int inputOffset, int inputCount, int outputOffset)
		{
			return outputOffset > inputOffset && outputOffset < inputOffset + inputCount;
		}
	}
}
