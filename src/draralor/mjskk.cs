namespace draralor
{
	/// <summary>
	/// A pair of the results of two steps of a handshake computation.
	/// </summary>
	internal sealed class mjskk<T1, T2>
	{
		private readonly T1 first;
		private readonly T2 second;

		public mjskk(T1 first, T2 second)
		{
			this.first = first;
			this.second = second;
		}
	}
}
